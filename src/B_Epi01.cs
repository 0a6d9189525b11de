/*
 * Runs one puzzle episode. Awake collects every child FragmentDrag, including inactive ones, and
 * hands each the shared finished event; StartThisEpisode shows the episode and the fragments'
 * parents. Each finished fragment triggers a check, and once all are finished the full image and
 * the key appear, with NextPhase given to the key as its drop callback. NextPhase, Phase2 and
 * Phase3 then form a timed chain through Invoke: the episode moves, shrinks and shows the door,
 * the door sprite swaps 2 s later, and GameScene01 loads 3 s after that.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// 记录拼图1的
public class B_Epi01 : EpisodeHelper
{
    public AudioSource SelfAudioSource;
    public AudioClip Clip1;
    public AudioClip Clip2;
    
    public GameObject KeyGameObject;
    public GameObject DoorGameObject;
    public SpriteRenderer Door2SpriteRenderer;
    public Sprite Door2Sprite; 
    public GameObject Lock2GO;
    public GameObject TipGO;

    protected override void Awake()
    {
        OnCertainFragmentFinishedEventInstance.AddListener(OnCertainFragmentFinishedCallback);

        SelfFragments = GetComponentsInChildren<FragmentDrag>(true);

        for (var i = 0; i < SelfFragments.Length; i++)
        {
            SelfFragments[i].InitialByEpisodeHelper(OnCertainFragmentFinishedEventInstance);
        }

        transform.position = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    protected  override void Start()
    {
        StartThisEpisode();
    }

    protected override void OnCertainFragmentFinishedCallback()
    {
        // One unfinished fragment ends the check early, so the episode ends only when every
        // fragment reports isFinish. With no fragments at all, it ends on the first event.
        for (var i = 0; i < SelfFragments.Length; i++)
        {
            if (!SelfFragments[i].isFinish)
            {
                return;
            }
        }

        EndThisEpisode();
    }

    public override void StartThisEpisode()
    {
        Debug.Log(gameObject.name + "所属的Episode正在开始");

        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        gameObject.SetActive(true);

        // 将碎片先隐藏
        foreach (var t in SelfFragments)
        {
            // Hides each fragment's parent object rather than the fragment itself; ShowFragments
            // re-enables the same parents.
            t.transform.parent.gameObject.SetActive(false);
        }

        // 显示碎片
        ShowFragments();
    }

    protected override void ShowFragments()
    {
        foreach (var t in SelfFragments)
        {
            t.transform.parent.gameObject.SetActive(true);
        }
    }
    

    public override void EndThisEpisode()
    {
        Debug.Log(name + "的拼图结束了，开始显示After部分的dialogue");

        // 显示完整图
        if (_fullImage != null)
        {
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
            _fullImage.gameObject.SetActive(true);
        }

        KeyGameObject.SetActive(true);
        KeyGameObject.SetActive(true);
        KeyGameObject.SetActive(true);
        KeyGameObject.SetActive(true);
        
        TipGO.SetActive(false);
        
        // The scene sequence continues only when the key is dropped in place, because that is when
        // Begin_Key calls NextPhase.
        KeyGameObject.GetComponentInChildren<Begin_Key>().InitialByEpisodeHelper(NextPhase);
    }

    private void NextPhase()
    {
        transform.position = new Vector3(-4.35F, -1.26F, 0);
        transform.localScale = Vector3.one * 0.586264f;
        SelfAudioSource.clip = Clip1;
        SelfAudioSource.Play();
        
        DoorGameObject.SetActive(true);
        DoorGameObject.SetActive(true);
        DoorGameObject.SetActive(true);
        DoorGameObject.SetActive(true);



        Invoke(nameof(Phase2),2);
    }

    private void Phase2()
    {
        Door2SpriteRenderer.sprite = Door2Sprite;
        Lock2GO.SetActive(true);
        SelfAudioSource.clip = Clip2;
        SelfAudioSource.Play();
        // Without the includeInactive flag, only active renderers are returned, including one on
        // this object if present, so every visible sprite under the episode is hidden, the freshly
        // swapped door among them.
        foreach (var t in GetComponentsInChildren<SpriteRenderer>())
        {
            t.gameObject.SetActive(false);
        }
        
        // Phase3 runs 3 s after Phase2, which is 5 s after the key was dropped.
        Invoke(nameof(Phase3), 3);
    }

    private void Phase3()
    {
        SceneManager.LoadScene("GameScene01");
    }
}
