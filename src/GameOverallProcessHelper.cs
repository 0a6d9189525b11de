/*
 * The entry point of the episode sequence. Whichever instance runs Awake last becomes the static
 * Instance that InitialByGM returns, and StartGame starts the serialized first episode.
 */
using UnityEngine;

// 做本游戏的Episode自动触发
public class GameOverallProcessHelper : MonoBehaviour
{
    private static GameOverallProcessHelper Instance;

    [SerializeField] private EpisodeHelper firstEpisodeHelper;

    /// <summary>
    /// ChoiceItemSO reads this to reach the current episode's fragments; nothing in this class
    /// assigns it.
    /// </summary>
    [System.NonSerialized]
    public EpisodeHelper CurrentEpisodeHelper;

    private void Awake()
    {
        Instance = this;
    }

    public static GameOverallProcessHelper InitialByGM()
    {
        return Instance;
    }


    public void Tick(float currentTime)
    {
    }

    public void StartGame()
    {
        firstEpisodeHelper.StartThisEpisode();
    }
}
