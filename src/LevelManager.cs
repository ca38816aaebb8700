/*
 * Runs one fight between the two entries of boxers, one of which is the player's Character.
 * StartGame sets the purse and the clock, and Update ticks the clock and drains a knocked boxer's
 * health. damageOtherBoxer resolves each blow into a miss, block, hit, kickback, knockdown or
 * knockout. A knockdown starts UpdateCounting, which either stands the boxer up or ends the fight.
 * EndGame decides the winner once and passes it to GameManager's streak and cooldown state, while
 * hasStarted, hasEnded and IsPaused gate attacks and the clock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    private static LevelManager _instance;
    public static LevelManager Instance { get { return _instance; } }

    public enum TypesOfTournament
    {
        UNDERGROUND, CLUB, TOURNAMENT, CHAMPIONSHIP
    };

    private UIManager _ui;
    public Player player;
    public float timeLength;
    public bool hasStarted;
    public bool hasEnded;
    public bool IsPaused { get; set; }
    public GameObject screenRing;

    #region Fight
    /// <summary>
    /// Exactly two fighters are assumed: getOtherBoxer and getKnockedDownBoxer look only at indices
    /// 0 and 1. Index 1 is the rival slot that SpawnRival fills.
    /// </summary>
    public Character[] boxers;
    public GameObject[] rivalsToSpawn;

    public int fightMoney;

    private int UPDATE_PANEL_HEIGHT = 50;
    private int UPDATE_PANEL_GAP = 10;
    private int MAX_HITS_ANIMS = 5;
    private int FIGHT_TIME = 60;
    private int RESULT_DELAY = 1000;

    public GameObject vsScreenRival;

    [Header("Audio")]
    public AudioClip[] hitSounds;
    public AudioClip[] manHitSounds;
    public AudioClip[] blockSounds;
    public AudioClip bellSound;
    public AudioClip ambience;
    public AudioClip boosterSound;
    public AudioClip coinSound;
    public AudioClip cashSound;
    public AudioClip knockdownSound;
    public AudioClip upgradeSound;

    private float currentTime;
    #endregion

    private Character boxer;
    public float radius = 240f;

    private Camera _camera;
    private bool gameCounting;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);

            return;
        }

        _instance = this;
        
    }

    public void StartGame()
    {
        IsPaused = false;

        switch (GameManager.Instance.typeOfGame)
        {
            case TypesOfTournament.UNDERGROUND:
                fightMoney = 25;
                break;
            case TypesOfTournament.CLUB:
                fightMoney = 50;
                break;
            case TypesOfTournament.TOURNAMENT:
                fightMoney = 100;
                break;
            case TypesOfTournament.CHAMPIONSHIP:
                fightMoney = 200;
                break;
            default:
                break;
        }

        if (player == null)
        {
            player = FindObjectOfType<Player>();
        }

        boxer = player._character;
        hasStarted = true;
        currentTime = timeLength;
        
        AudioManager.Instance.PlayAmbience(ambience);
    }

    public void SpawnRival()
    {
        // Random.Range with int arguments excludes its upper bound, so any prefab index can come
        // up. The same prefab is spawned under the ring rival and under the VS-screen rival after
        // the armatures already there are cleared, so both show the same opponent.
        GameObject rivalToSpawn = rivalsToSpawn[Random.Range(0, rivalsToSpawn.Length)];
        DestroyRival(boxers[1].GetComponentsInChildren<DragonBones.UnityArmatureComponent>());
        DestroyRival(vsScreenRival.GetComponentsInChildren<DragonBones.UnityArmatureComponent>());
        GameObject spawnedRival = Instantiate(rivalToSpawn, Vector3.zero, Quaternion.identity, boxers[1].transform);
        spawnedRival.transform.localPosition = Vector3.zero;
        GameObject spawnedRivalVS = Instantiate(rivalToSpawn, Vector3.zero, Quaternion.identity, vsScreenRival.transform);
        spawnedRivalVS.transform.localPosition = Vector3.zero;
    }

    public void DestroyRival(DragonBones.UnityArmatureComponent[] rivals)
    {
        if (rivals.Length > 0)
        {
            foreach (DragonBones.UnityArmatureComponent rival in rivals)
            {
                // behavData is cleared once per destroyed armature, even when the armatures came
                // from the VS-screen object. With an empty array nothing is touched.
                boxers[1].GetComponent<Rival>().behavData = null;
                Destroy(rival.gameObject);
            }
        }
    }

    private void Start()
    {
        if (player == null)
        {
            player = FindObjectOfType<Player>();
        }

        _ui = FindObjectOfType<UIManager>();
        _camera = Camera.main;
        // Scales the reach in step with screen width, e.g. 240 on a 1080-pixel-wide screen becomes
        // 120. This runs once, so the inspector value is the reach at a 2160-pixel width.
        radius = radius / 2160 * Screen.width; //Restituisco un valore radio aggiustato alla dimensione schermo
    }

    public void Restart()
    {
        IsPaused = false;
        hasEnded = false;
        hasStarted = false;
        // StartGame then sets currentTime to timeLength, so the fight clock starts from that
        // value. Every Character is reset before the new start, and the pause UI is resumed after
        // it.
        currentTime = FIGHT_TIME;
        gameCounting = false;
        foreach (Character boxer in boxers)
        {
            boxer.Reset();
        }
        StartGame();
        ButtonManager.Instance.Resume();
    }

    // HINT: Update frame-based
    void Update()
    {
        if (!hasStarted)
        {
            return;
        }

        // During a count the knocked boxer loses health at knockDownCount per second. On a second
        // knockdown that is 2 per second, so an 8-second count drains 16. Health held at zero
        // makes UpdateCounting end the fight.
        if (gameCounting)
        {
            Character boxer = getKnockedDownBoxer();
            boxer.health -= boxer.knockDownCount * Time.deltaTime;
            if (boxer.health < 0)
            {
                boxer.health = 0;
            }
        }

        if (!IsPaused && !hasEnded)
        {
            // The clock stops while paused and after the end, and reaching zero ends the fight on
            // points. ToString("0") rounds, so 12.6 seconds shows as 13.
            currentTime -= Time.deltaTime;

            if (currentTime <= 0)
            {
                EndGame();
                currentTime = 0;
            }

            _ui.time.text = currentTime.ToString("0");
        }
    }

    private int knockDownCounterValueDest;
    private int knockDownCounterValue;
    /// <summary>
    /// Counts from knockDownCounterValue up to knockDownCounterValueDest (4 to 8), one step per
    /// second of game time, and stops early if the fight ends. Afterwards the boxer gets up only if
    /// Update's drain left health above zero; otherwise the losing animation plays and the fight
    /// ends. stroke picks the rival's animation variant, while the player has a single set.
    /// </summary>
    private IEnumerator UpdateCounting(int stroke)
    {
        gameCounting = true;
        _ui.imgCountingNum.gameObject.SetActive(true);

        Character knockedDownBoxer = getKnockedDownBoxer();
        _ui.updateBoxerUI(knockedDownBoxer);

        while (knockDownCounterValue < knockDownCounterValueDest && !hasEnded)
        {
            //update counting number to show
            if (knockDownCounterValue >= 0 && knockDownCounterValue < _ui.imgCountingSprites.Length)
            {
                _ui.imgCountingNum.sprite = _ui.imgCountingSprites[knockDownCounterValue];
            }

            knockDownCounterValue++;

            yield return new WaitForSeconds(1);

            string animationToChange = (knockedDownBoxer.isPlayer) ? "stroke_down_count" : "stroke_down" + stroke + "_counting";
            knockedDownBoxer.setAnimation(animationToChange, false, false);
        }
        
        if (knockedDownBoxer.health > 0)
        {
            string animationToChange = (knockedDownBoxer.isPlayer) ? "stroke_down_count_up" : "stroke_down" + stroke + "_count_up";
            knockedDownBoxer.setAnimation(animationToChange, false, true);
            yield return new WaitForSeconds(1);
            // isKnocked is cleared only after the get-up animation has had a second. Until then
            // the boxer can't attack or walk, and damageOtherBoxer ignores blows against it.
            knockedDownBoxer.isKnocked = false;
        }
        else {
            knockedDownBoxer.setAnimation("stroke_down_lose", false, true);
            EndGame();
        }
        gameCounting = false;
        knockDownCounterValue = 0;
        _ui.imgCountingNum.gameObject.SetActive(false);
    }

    void EndGame()
    {
        // The guard makes EndGame run once per fight, although the clock, a knockout and a failed
        // count can each call it.
        if(hasEnded)
        {
            return;
        }
        bool win = false;
        Character rival = getOtherBoxer(player._character);
        // The player wins with health left and at least as many scored hits as the rival, so a
        // points tie goes to the player (12 to 12 at time-out is a win). The player also wins
        // whenever the rival's health is zero or less.
        if ((player._character.health > 0 && player._character.hitsScore >= rival.hitsScore) || rival.health <= 0)
        {
            win = true;
        }
        hasEnded = true;
        _ui.EndGame(player._character, win);

        // Underground fights never touch streaks. Club, tournament and championship map to streak
        // indices 0, 1 and 2, and only a win adds to a streak.
        if (GameManager.Instance.typeOfGame != TypesOfTournament.UNDERGROUND)
        {
            int type = 0;
            switch (GameManager.Instance.typeOfGame)
            {
                case TypesOfTournament.UNDERGROUND:
                    break;
                case TypesOfTournament.CLUB:
                    break;
                case TypesOfTournament.TOURNAMENT:
                    type = 1;
                    break;
                case TypesOfTournament.CHAMPIONSHIP:
                    type = 2;
                    // A championship loss resets its streak and starts the cooldown again.
                    if (!win)
                    {
                        GameManager.Instance.ResetWinStrike(type);
                        GameManager.Instance.SetChampReady(false);
                        GameManager.Instance.LastTime = System.DateTime.Now;
                        SaveSystem.instance.SetLastTime(GameManager.Instance.LastTime);
                        break;
                    }
                    break;
                default:
                    break;
            }
            if (win)
            {
                GameManager.Instance.AddWinStrike(type);
            }
        }
        GameManager.Instance.activeScreen = GameManager.Screens.END_GAME;
        SaveSystem.instance.SaveCoins(GameManager.Instance.Coins);
        AudioManager.Instance.StopPlayAmbience(ambience);
    }

    public bool canBoxerAttack(Character boxer, float attackCost)
    {
        //Se gioco in pausa, non permetti l'attacco
        if (IsPaused)
        {
            return false;
        }
        //Se non è iniziata la partita, non permetti l'attacco
        if (!hasStarted)
        {
            return false;
        }
        //Se è finita la partita, non permetti l'attacco
        if (hasEnded)
        {
            return false;
        }
        //Se il pugile si sta muovendo, non permetti l'atacco
        // HINT: Pugile può bloccarsi prima di ricevere danno
        if (boxer.isWalking)
        {
            return false;
        }
        //Se il pugile si sta difendendo, non permetti l'attacco
        if (boxer.isBlocking)
        {
            return false;
        }
        //Se il pugile sta già attaccando, non permetti l'attacco
        if (boxer.isAttacking)
        {
            return false;
        }
        //Se il pugile è al tappeto, non permetti l'attacco
        if (boxer.isKnocked)
        {
            return false;
        }
        //Se il pugile non ha energia sufficiente, non permetti l'attacco
        if (Mathf.Floor(boxer.energy) < attackCost)
        {
            // Energy is floored before the comparison, e.g. 4.9 energy can't pay a cost of 5.
            return false;
        }
        return true;
    }

    public bool damageOtherBoxer(Character boxer, float dmg, bool isAttackUp)
    {
        // BoxerStats first adjusts the damage from the attacker's stats. The result is true when
        // the blow lands (a block broken through, a kickback, a knockdown or a knockout) and false
        // for a miss, a held block or a target already down.
        dmg = BoxerStats.getHitDamage(boxer, dmg);
        // Findout first if boxer is close enough
        if (!boxerIsWithinDistance(boxer))
        {
            UIManager.Instance.SpawnParticle("<color=#FFD400>MISS!</color>", boxer.textSpawn.position);
            return false;
        }
        Character otherBoxer = getOtherBoxer(boxer);
        // Se l'avversario è steso, non danneggio
        if (otherBoxer.isKnocked)
        {
            return false;
        }

        // Se il lifePoint dell'avversario è 0, non danneggio
        if (otherBoxer.health <= 0)
        {
            return false;
        }

        // Se difende scalfisco il colpo e non attivo ulteriori mosse
        if (otherBoxer.isBlocking)
        {
            
            // A block that BoxerStats lets through leaves this branch and takes full damage below.
            // A held block costs energy on both sides, held at zero, and counts as one more
            // blocked hit.
            if (BoxerStats.blockedHitPassed(boxer, otherBoxer))
            {
                UIManager.Instance.SpawnParticle("PASSED!", boxer.textSpawn.position);
            }
            else
            {
                if (boxer.isPlayer)
                {
                    AudioManager.Instance.PlayAnother(blockSounds[Random.Range(0, blockSounds.Length)]);
                }
                else
                {
                    AudioManager.Instance.Play(blockSounds[Random.Range(0, blockSounds.Length)]);
                }

                boxer.energy -= BoxerStats.ENERGY_COST_BLOCKED;
                if (boxer.energy <= 0)
                {
                    boxer.energy = 0;
                }

                otherBoxer.energy -= BoxerStats.ENERGY_COST_BLOCKING;
                if (otherBoxer.energy <= 0)
                {
                    otherBoxer.energy = 0;
                }

                otherBoxer.hitsBlocked++;

                UIManager.Instance.updateBoxerUI(otherBoxer);
                UIManager.Instance.SpawnParticle("<color=#E5C876>BLOCKED!</color>", boxer.textSpawn.position);
                return false;
            }
        } else
        {
            // Only an upper attack can cause kickback. A kickback blow still deals damage below
            // but skips the ordinary hit text and sound.
            bool kickbackHit = false;
            // Avvenuto l'attacco e non il blocco, vediamo se è possibile far scattare KO o kickback
            if (isAttackUp && BoxerStats.hitCausedKickback(boxer, otherBoxer))
            {
                UIManager.Instance.SpawnParticle("KICKBACK!", boxer.textSpawn.position);
                boxerMoveKick(otherBoxer, "BACK");
                kickbackHit = true;
            }
            
            if (!kickbackHit)
            {
                UIManager.Instance.SpawnParticle("HIT!", boxer.textSpawn.position);
                if(boxer.isPlayer)
                {
                    AudioManager.Instance.PlayAnother(hitSounds[Random.Range(0, hitSounds.Length)]);
                } else {
                    AudioManager.Instance.Play(hitSounds[Random.Range(0, hitSounds.Length)]);
                }
                
            }

        }
        
        Vector3 poz = otherBoxer.textSpawn.position + new Vector3(0, -100, 0);
        // The floating number shows ten times the damage, e.g. 1.5 damage prints -15.
        UIManager.Instance.SpawnParticle("-" + (10 * dmg).ToString(), poz);

        otherBoxer.health -= dmg;
        
        // Se i lifePoint scendono a zero, la partita finisce e il pugile va knocked
        if (otherBoxer.health <= 0)
        {
            otherBoxer.health = 0;
            boxerMoveKnocked(otherBoxer, "OUT");
            _ui.updateBoxerUI(otherBoxer);
            return true;
        }
        _ui.updateBoxerUI(otherBoxer);

        if (!isAttackUp)
        {
            bool knockdownPassed = BoxerStats.hitCausedKnockdown(boxer, otherBoxer);
            if (knockdownPassed)
            {
                UIManager.Instance.SpawnParticle("KNOCKEDDOWN!", boxer.textSpawn.position);
                boxerMoveKnocked(otherBoxer, "DOWN");
                return true;
            }
        }
        
        return true;
    }

    private bool boxerIsWithinDistance(Character boxer)
    {
        Character otherBoxer = getOtherBoxer(boxer);
        //HINT: 1 setta a layer collider = 1
        Collider2D[] results = new Collider2D[10];
        // Only colliders on the opponent's layer within radius of the attacker count. Any result
        // means in range, so the loop returns on its first pass, and the ten-slot buffer only caps
        // how many are collected.
        var numfound = Physics2D.OverlapCircleNonAlloc(boxer.transform.position, radius, results, 1 << otherBoxer.gameObject.layer);

        for (int i = 0; i < numfound; i++)
        {
            return true;
        }
        return false;
    }

    public Character getOtherBoxer(Character boxer)
    {
        if (boxers[0] == boxer)
        {
            return boxers[1];
        }
        return boxers[0];
    }


    // Segnalo knockDown e imposto card
    private void boxerMoveKnocked(Character boxer, string type)
    {
        // The count adds up over the fight and sets the health drain rate in Update, so each
        // further knockdown drains faster.
        boxer.knockDownCount++;
        resetStats(boxer);
        boxer.isKnocked = true;
        
        if (!boxer.isPlayer)
        {
            player._character.knockedDownNum++;
        }

        switch (type)
        {
            case "OUT":
                boxer.setAnimation("stroke_down_lose", false, true);
                EndGame();
                break;
            case "DOWN":
                // The rival has two knockdown variants when boxer.DB.animation is set, otherwise
                // one. microAnimation is 1 or 2 and goes to UpdateCounting through the
                // string-named StartCoroutine, so the counting animations match. The count target
                // is 4 to 8, since Random.Range(0, 5) yields 0 to 4.
                int numMicroAnimations = 1;
                if(boxer.DB.animation != null)
                {
                    numMicroAnimations = 2;
                }
                StartCoroutine("ShakeScreen");
                int microAnimation = Random.Range(0, numMicroAnimations) + 1;
                string animName = (boxer.isPlayer) ? "stroke_down" : "stroke_down" + microAnimation;
                boxer.setAnimation(animName, false, true);
                knockDownCounterValue = 0;
                knockDownCounterValueDest = 4 + Random.Range(0, 5);
                StartCoroutine("UpdateCounting", microAnimation);
                break;
            default:
                break;
        }
        AudioManager.Instance.PlayAnother(knockdownSound);
        _ui.updateBoxerUI(boxer);
    }

    private static void resetStats(Character boxer)
    {
        boxer.isWalking = false;
        boxer.isAttacking = false;
        boxer.isBlocking = false;

        boxer.isCharging = false;
        boxer.charge = 0;
    }

    private void boxerMoveKick(Character boxer, string back)
    {
        // Starts a KickBack coroutine by name on the Character itself. isWalking is set after
        // resetStats, which clears it; while it is true, canBoxerAttack and canBoxerWalk both
        // refuse.
        boxer.StartCoroutine("KickBack");
        StartCoroutine("ShakeScreen");
        boxer.setAnimation("stroke", false, true);
        _ui.updateBoxerUI(boxer);
        resetStats(boxer);
        boxer.isWalking = true;
    }

    /// <summary>
    /// Shakes the ring for 0.8 seconds. If paused, it stops at once and puts the ring back.
    /// </summary>
    IEnumerator ShakeScreen()
    {
        float shakeTime = 0.8f;
        float shakeAmount = 8f;

        Vector3 initialPosition = screenRing.transform.position;


        while (shakeTime > 0)
        {
            if(IsPaused)
            {
                screenRing.transform.position = initialPosition;
                yield break;
            }
            // insideUnitSphere times 8 moves the ring up to 8 units in any direction, depth
            // included, each frame. shakeTime counts down in scaled time, so the shake lasts 0.8
            // seconds of game time.
            screenRing.transform.position = Random.insideUnitSphere * shakeAmount + initialPosition;
            shakeTime -= Time.deltaTime;
            yield return null;
        }
        screenRing.transform.position = initialPosition;
    }

    private bool canBoxerWalk(Character boxer)
    {
        if (boxer.isWalking)
        {
            return false;
        }

        if (boxer.isAttacking)
        {
            return false;
        }

        if (boxer.isCharging)
        {
            return false;
        }

        if (boxer.isKnocked)
        {
            return false;
        }

        if (boxer.isBlocking)
        {
            return false;
        }

        return true;
    }

    public float GetBoxerSeriesHitCost(Character boxer, float energyCostUpper) //Funzione per vedere quanto costa il colpo con le serie
    {
        // Each further hit in a series multiplies the cost by ENERGY_MUL_SERIES again. With a
        // multiplier of 1.5 and seriesCount 2, a cost of 10 becomes 22.5, and seriesCount 0 leaves
        // it unchanged.
        float eFactor = Mathf.Pow(BoxerStats.ENERGY_MUL_SERIES, boxer.seriesCount);
        return energyCostUpper * eFactor;
    }

    private float getCpuSpeedMul()
    {
        return (float)(Time.deltaTime / 16.6666);
    }

    private Character getKnockedDownBoxer()
    {
        // Returns boxers[1] whenever boxers[0] isn't knocked, even if neither is. Its callers here
        // use it only during a count.
        if (boxers[0].isKnocked)
        {
            return boxers[0];
        }
        return boxers[1];
    }
}
