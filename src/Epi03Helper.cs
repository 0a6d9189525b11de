/*
 * Runs an episode in two stages: first the fragments, then a car piece that is wired to the same
 * fragment-finished event. The car, the "Before" image and the "BaseImage" object are found by
 * child name in Awake.
 */
using UnityEngine;

public class Epi03Helper : EpisodeHelper
{
    private GameObject _carInteractionGO;
    
    private GameObject _beforeGO;

    private GameObject _baseImageGO;

    private Car _epi03_CarInteraction;

    protected override void Awake()
    {
        base.Awake();
        _carInteractionGO = transform.Find("CarGO").gameObject;
        _beforeGO = transform.Find("Before").gameObject;
        _epi03_CarInteraction = GetComponentInChildren<Car>(true);
        _epi03_CarInteraction.InitialByEpisodeHelper(OnCertainFragmentFinishedEventInstance);
        _carInteractionGO.SetActive(false);
        _baseImageGO = transform.Find("BaseImage").gameObject;
        _baseImageGO.SetActive(false);
    }
    
    protected override void OnCertainFragmentFinishedCallback()
    {
        for (int i = 0; i < SelfFragments.Length; i++)
        {
            if (!SelfFragments[i].isFinish)
            {
                // Nothing happens until every fragment is finished.
                return;
            }
        }
        _carInteractionGO.SetActive(true);
        _baseImageGO.SetActive(true);
        _beforeGO.SetActive(false);
        // The car invokes this same event when it snaps, so this callback runs again at that point
        // and completes the episode.
        if (_epi03_CarInteraction.isFinish)
        {
            OnAllFragmentFinishedEventInstance.Invoke();
        }
    }
}
