/*
 * Moves the girl character, switching between three states held in flags. In wandering, she walks
 * to random points and pauses between them. In aiming, she walks beside the first monster in
 * MonarapSpawner.PipelineMT and attacks it, and ContKilling then moves on through that queue. In
 * evolving, she walks to a fixed spot and plays the evolution sequence. Several of these modes can
 * be switched off from outside: a click opens a GirlDiaSys dialog that pauses movement, and that
 * dialog's closing calls BehaviorModeRecovery. The timer field is shared by the wander pause and
 * the attack delay.
 */
using UnityEngine;
using System.Collections;

public class WanderMode : MonoBehaviour
{
    /// <summary>
    /// Half-widths of the walk area: verticalBoundary limits x, and portraitBoundary limits y
    /// around -0.9.
    /// </summary>
    public float verticalBoundary;
    public float portraitBoundary;

    float timer;
    float maxtime;

    public bool WanderingMode = true;
    public bool AimingTargetMode = false;
    bool inWandering = false;
    bool enableTimer = false;
    bool WaitAndAiming = false;
    bool enableEvolve = false;
    bool isKilling = false;
    bool isEvolving = false;
    public Vector3 target;
    public MonarapTap MT;

    float speed = 0.025f;

    private GirlAnimation GA;
    private EvolveSys ES;
    private MonarapSpawner MS;
    public GameObject EvoHaloPrefab;
    private GameObject EvoHalo;
    private GirlDiaSys GDS;
    private UIController UIC;

    private void Awake()
    {
        GA = FindObjectOfType<GirlAnimation>();
        ES = FindObjectOfType<EvolveSys>();
        MS = FindObjectOfType<MonarapSpawner>();
        GDS = FindObjectOfType<GirlDiaSys>();
        UIC = FindObjectOfType<UIController>();
    }

    void Start()
    {
        GDS.gameObject.SetActive(false);
    }

    void Update()
    {
        // Depth follows height. For example, with portraitBoundary 2, y = 2 gives z = 0, y = 0
        // gives -0.5, and y = -2 gives -1.
        transform.position = new Vector3(transform.position.x, transform.position.y, -1 * (portraitBoundary - transform.position.y) / (2 * portraitBoundary));

        //Wandering Mode
        if (WanderingMode)
        {
            
            if (!inWandering)
            {
                // The target keeps the current z, and arrival is judged by Distance2D, so depth
                // never affects the walk.
                target = new Vector3(Random.Range(-1 * verticalBoundary, verticalBoundary), Random.Range(-0.9f - 1 * portraitBoundary, -0.9f + portraitBoundary), transform.position.z);
                inWandering = true;
            }
            else
            {
                if (!enableTimer)
                {
                    GA.switchState(1);
                    transform.position = Vector3.MoveTowards(transform.position, target, speed);
                    if (target.x - transform.position.x > 0)
                    {
                        transform.localScale = Vector3.one;
                    }
                    else
                    {
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                }

                // Moves are 0.025 per frame, so the 0.01 threshold catches arrival. Snapping to
                // the target then starts a pause of 1.8 to 2.2 seconds.
                if (Distance2D(transform.position, target) < 0.01f && !enableTimer)
                {
                    transform.position = target;
                    maxtime = Random.Range(1.8f, 2.2f);
                    enableTimer = true;
                    GA.switchState(0);
                }
            }

            if (enableTimer)
            {
                timer += Time.deltaTime;
                if (timer > maxtime)
                {
                    timer = 0;
                    enableTimer = false;
                    inWandering = false;
                    GA.switchState(0);
                }
            }
        }

        if(AimingTargetMode) //AimingTargetMode
        {
            WanderingMode = false;
            if (!WaitAndAiming)
            {
                timer += Time.deltaTime;
                // The wait before charging grows with the queue. One queued monster gives 0.2 s,
                // and five would give 0.6 s but are capped at 0.4 s.
                float y=0.1f * (MS.PipelineMT.Count + 1);
                if (y > 0.4) y = 0.4f; //避開出現無限等待
                if (timer > y)
                {
                    WaitAndAiming = true;
                    timer = 0;
                }
            }
            else if (Distance2D(transform.position, target) > 0.01f)
            {
                // Charges at 2.5 times walking speed, flipping to face the direction of travel.
                transform.position = Vector3.MoveTowards(transform.position, target, speed * 2.5f);
                if (target.x - transform.position.x > 0)
                {
                    transform.localScale = Vector3.one;
                }
                else
                {
                    transform.localScale = new Vector3(-1, 1, 1);
                }
            }
            else
            {
                // On arrival she turns to face the monster itself, not the direction she walked.
                if (MT != null)
                {
                    if (MT.transform.position.x > transform.position.x)
                    {
                        transform.localScale = Vector3.one;
                    }
                    else
                    {
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                }
                else
                {
                    Debug.LogError("MT is null");
                }

                GA.switchState(2);
                transform.position = target;
                // Clearing the flags stops this branch from starting KillIt again on the next
                // frame.
                StartCoroutine(KillIt());
                AimingTargetMode = false;
                WaitAndAiming = false;
            }
        }

        if(enableEvolve)
        {
            WanderingMode = AimingTargetMode = false;
            // This z is overwritten by the depth rule at the top of Update on every frame.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(0, -1.2f,-0.6f), speed);
            if(Distance2D(transform.position, new Vector3(0, -1.2f, -0.6f))<0.01f)
            {
                ES.gameObject.SetActive(true);
                StartCoroutine(Evolve());
                isEvolving = true;
                enableEvolve = false;
            }
        }
    }

    public void setEnableEvolve()
    {
        enableEvolve = true;
        WanderingMode =AimingTargetMode = false;
    }

    public bool getEnableEvolve()
    {
        return enableEvolve;
    }

    public bool getIsEvolving()
    {
        return isEvolving;
    }

    /// <summary>
    /// Hides the spawner and the girl sprite for 2.5 s while EvolveSys shows, then swaps in the
    /// evolved sprite. It spawns a halo that is destroyed one second later, and after another
    /// second restores the spawner, wandering and the UI timer.
    /// </summary>
    IEnumerator Evolve()
    {
        MS.gameObject.SetActive(false);
        GA.GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(2.5f);
        GA.evolvePostChangeSprite(GA.GirlNo);
        ES.gameObject.SetActive(false);
        GA.GetComponent<SpriteRenderer>().enabled = true;
        GA.GetComponent<SpriteRenderer>().sprite = GA.MainSprites[1];
        EvoHalo = Instantiate(EvoHaloPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        EvoHalo.transform.position = Vector3.zero;
        EvoHalo.transform.localScale = Vector3.one;
        FindObjectOfType<AudioManager>().PlaySE("SE_EvolutionLight");
        StartCoroutine(WaitAndDestroyHalo());
        yield return new WaitForSeconds(1);
        MS.gameObject.SetActive(true);
        WanderingMode = true;
        UIC.gainExp(0);
        isEvolving = false;
        UIC.setEnableElfTimerCounting(true);
    }

    IEnumerator WaitAndDestroyHalo()
    {
        yield return new WaitForSeconds(1);
        Destroy(EvoHalo);
    }

    /// <summary>
    /// Requests are ignored during evolution. Otherwise any dialog is closed and the monster is
    /// queued. KillMT starts only when no kill chain is running; a running chain reaches the new
    /// monster through ContKilling.
    /// </summary>
    public void AssignAndAddMT(MonarapTap _MT)
    {
        if(!enableEvolve)
        {
            // The dialog closes before the Add, so its BehaviorModeRecovery sees the queue without
            // this monster. KillMT then sets the modes itself.
            GDS.closeDialog();
            MS.PipelineMT.Add(_MT);
            if (!isKilling)
            {
                KillMT();
                isKilling = true;
            }
        }
        else
        {
            print("enableEvolve true");
        }
        
    }

    public void MSKillMT()
    {
        KillMT();
    }

    void KillMT()
    {
        //建立被攻擊目標攻擊目標左右兩邊兩個座標
        print("killMT: now pipeline count:" + MS.PipelineMT.Count);
        Vector3 lefttarget, righttarget;
        // The queue must hold at least one monster here. The girl stands 1.6 units to the nearer
        // side of it: at x = 0 with the monster at x = 2, the left spot (x = 0.4) is chosen.
        lefttarget = MS.PipelineMT[0].transform.position - new Vector3(1.6f, 0, 0);
        righttarget = MS.PipelineMT[0].transform.position + new Vector3(1.6f, 0, 0);
        MT = MS.PipelineMT[0];

        if (Distance2D(transform.position,lefttarget)<Distance2D(transform.position, righttarget))
        {
            target = lefttarget;
        }
        else
        {
            target = righttarget;
        }

        //如果小精靈在怪物左方、目前面向方向是朝右，或是小精靈在怪物右方、目前面向方向是朝左，將方向轉正
        if (target.x < MT.transform.position.x)
        {
            if (MT.transform.localScale.x > 0)
            {
                MT.turnaside(0);
            }
        }
        else if (target.x > MT.transform.position.x)
        {
            if (MT.transform.localScale.x < 0)
            {
                MT.turnaside(1);
            }
        }

        AimingTargetMode = true;
        WanderingMode = false;
        GA.switchState(1);
    }

    /// <summary>
    /// The monster is hit first, then dies 0.3 s later.
    /// </summary>
    IEnumerator KillIt()
    {
        MT.beingAtked();
        yield return new WaitForSeconds(0.3f);
        MT.Die();
    }

    /// <summary>
    /// With an empty queue she returns to wandering and clears isKilling, so the next
    /// AssignAndAddMT starts a new chain. Otherwise she targets the next monster.
    /// </summary>
    public void ContKilling()
    {
        if (MS.PipelineMT.Count == 0)
        {
            AimingTargetMode = false;
            WanderingMode = true;
            isKilling = false;
        }
        else
        {
            KillMT();
        }
    }

    /// <summary>
    /// Compares only x and y, because z is derived from y on every frame.
    /// </summary>
    float Distance2D(Vector3 v1, Vector3 v2)
    {
        return Vector3.Distance(new Vector3(v1.x, v1.y, 0), new Vector3(v2.x, v2.y, 0));
    }

    void OnMouseDown()
    {
        // A dialog opens only when no monsters are queued and none is already showing. Both modes
        // stop until BehaviorModeRecovery runs.
        if (MS.PipelineMT.Count == 0&&!GDS.getEnableShowDialog())
        {
            WanderingMode = AimingTargetMode = false;
            GA.switchState(0);
            GDS.DisplayDialog(GA.GirlNo);
        }
    }

    /// <summary>
    /// Resumes aiming while monsters remain queued, and wandering otherwise.
    /// </summary>
    public void BehaviorModeRecovery()
    {
        bool queueEmpty = MS.PipelineMT.Count == 0;

        AimingTargetMode = !queueEmpty;
        WanderingMode = queueEmpty;
    }
}
