/*
 * Runs one boxer, player or rival, each frame: it regenerates energy, decays the hit-series timer,
 * builds combo charge while an attack is held and keeps the DragonBones animation in step with
 * blocking. Attack and PushAttack handle press and release. A press spends energy on a single hit
 * through LevelManager, and a release after enough charge fires BoxerMoveCombo. isPlayingAnimation
 * is the shared gate: it is set when an animation starts, cleared by the loop-complete listener,
 * and checked before player hits and the block loop. Init, reached from Start and Reset, reloads
 * stats from GameManager and zeroes the fight counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;


public class Character : MonoBehaviour
{
    public float power = 1, defense = 1, regen = 1, health = 1, maxHealth = 1;

    public bool isWalking, isBlocking, isAttacking, isKnocked, isCharging, isPlayer, isPlayingAnimation;
    public float energy;

    public int  hitsBlocked, knockDownCount, knockedDownNum, hitsScore, hitsLanded;
    public float charge, seriesCount;
    private float seriesTimer;
    public int combosLanded;

    public UnityEngine.Transform textSpawn;

    public UnityArmatureComponent DB
    {
        get
        {
            return db;
        }
    }

    public UnityArmatureComponent db;

    private Vector3 spawnPos;
    private bool startBlocking;
    void Start()
    {
        if (GetComponent<Player>() != null)
        {
            isPlayer = true;
        }

        if (db == null)
        {
            db = GetComponentInChildren<UnityArmatureComponent>();
        }
        // Remembered so that Init can put the boxer back at its starting spot for each fight.
        spawnPos = transform.localPosition;
        // The listener clears isPlayingAnimation whenever an animation loop completes; without it
        // the player's hits would stay gated after the first animation until something else
        // cleared the flag.
        db.AddDBEventListener(EventObject.LOOP_COMPLETE, OnAnimationComplete);
        energy = BoxerStats.MAX_ENERGY;

        Init();
    }

    private void OnEnable()
    {
        if (db == null)
        {
            db = GetComponentInChildren<UnityArmatureComponent>();
            // Removing before adding keeps the handler registered only once on this armature.
            db.RemoveDBEventListener(EventObject.LOOP_COMPLETE, OnAnimationComplete);
            db.AddDBEventListener(EventObject.LOOP_COMPLETE, OnAnimationComplete);
        }
    }

    void Update()
    {
        UpdateEnergy();

        // The series timer counts down in milliseconds at double speed, so SERIES_TIME 1000 lasts
        // half a second, after which seriesCount returns to 0.
        if (seriesTimer > 0)
        {
            seriesTimer -= Time.deltaTime * 1000 * 2;
            if (seriesTimer <= 0)
            {
                seriesTimer = 0;
                seriesCount = 0;
            }
        }
        UpdateCharge();

        UIManager.Instance.updateBoxerUI(this);

        // While block is held and nothing else is playing, the looping block pose is requested;
        // setting the flag stops it being requested again every frame.
        if (!isPlayingAnimation && isBlocking)
        {
            UpdateAnimation("block2", -1);
            isPlayingAnimation = true;
        }
    }
    void OnAnimationComplete(string type, EventObject eventobject)
    {
        isPlayingAnimation = false;
    }


    public void Reset()
    {
        Init();
    }

    /// <summary>
    /// Both sides first load the player's stat levels. A rival then has them adjusted by
    /// NerfOpponentStats, its behavData cleared, and OpponentBehavFunc run only while the Rival
    /// component is active and enabled.
    /// </summary>
    private void Init()
    {
        isBlocking = false;
        isAttacking = false;
        isWalking = false;
        isKnocked = false;

        if (isPlayer)
        {
            power = GameManager.Instance.boxerStats[0];
            defense = GameManager.Instance.boxerStats[1];
            health = GameManager.Instance.boxerStats[2];
            regen = GameManager.Instance.boxerStats[3];
        }
        else
        {
            Rival rival = GetComponent<Rival>();

            power = GameManager.Instance.boxerStats[0];
            defense = GameManager.Instance.boxerStats[1];
            health = GameManager.Instance.boxerStats[2];
            regen = GameManager.Instance.boxerStats[3];
            rival.NerfOpponentStats();
            rival.behavData = null;
            if (rival.isActiveAndEnabled)
            {
                rival.OpponentBehavFunc();
            }
        }
        energy = BoxerStats.MAX_ENERGY;
        charge = 0;
        knockDownCount = 0;
        hitsScore = 0;
        hitsLanded = 0;
        hitsBlocked = 0;
        combosLanded = 0;
        knockedDownNum = 0;
        // Must follow the stat load, because health is the stat level until here and becomes hit
        // points now: level 2 gives 110, also kept as maxHealth.
        health = BoxerStats.getHealth(this);
        maxHealth = health; transform.localPosition = spawnPos;

        // A rival spawned since the last fight brings a new armature, which needs the listener too.
        if (db == null)
        {
            db = GetComponentInChildren<UnityArmatureComponent>();
            db.AddDBEventListener(EventObject.LOOP_COMPLETE, OnAnimationComplete);
        }
        setAnimation("standing", false, false);
    }

    public void setToSetupPose()
    {
    }

    public void setAnimation(string name, bool b, bool playOnce)
    {
        // -1 means loop endlessly; playOnce switches to a single play.
        int playTimes = -1;
        if (playOnce)
        {
            playTimes = 1;
        }

        isPlayingAnimation = true;
        UpdateAnimation(name, playTimes);
    }
    public void UpdateAnimation(string animationName, int playTimes = -1)
    {
        // Skips a replay of the current looping animation, so walking or standing asked for every
        // frame does not restart; a one-shot such as a repeated hit always plays again.
        if (this.db.animationName != animationName || playTimes > 0)
        {
            this.db.animationName = animationName;
            // playTimes: -1 loops, 1 plays once.
            this.db.animation.FadeIn(animationName, 0.002f, playTimes);
        }
    }


    private void UpdateEnergy()
    {
        if (isKnocked)
            return;

        // Regen is halved here: a regen stat of 5 gives (5 + 1) / 2 = 3 energy per second, capped
        // at MAX_ENERGY 20. A knocked-down boxer doesn't regenerate.
        float regenSpeed = BoxerStats.getRegenSpeed(this) / 2;

        energy += Time.deltaTime * regenSpeed;

        if (energy > BoxerStats.MAX_ENERGY)
        {
            energy = BoxerStats.MAX_ENERGY;
        }
    }

    /// <summary>
    /// Charge counts milliseconds of holding. Below 9 energy (the two-hit combo cost) it stays at
    /// 0; below 17 it stops at 400, half of COMBO_CHARGE_TIME; otherwise it tops out at 800.
    /// Whenever charging is off it is reset to 0.
    /// </summary>
    private void UpdateCharge()
    {
        if (isKnocked)
            return;

        if (isCharging)
        {
            charge += Time.deltaTime * 1000;
            if (energy < BoxerStats.ENERGY_COST_COMBO2X)
            {
                charge = 0;
            }
            if (energy < BoxerStats.ENERGY_COST_COMBO3X && charge > BoxerStats.COMBO_CHARGE_TIME / 2)
            {
                charge = BoxerStats.COMBO_CHARGE_TIME / 2;
            }
            if (charge > BoxerStats.COMBO_CHARGE_TIME)
            {
                charge = BoxerStats.COMBO_CHARGE_TIME;
            }
        }
        else
        {
            charge = 0;
        }

    }

    public void IncBoxerSeriesHitCount()
    {
        seriesTimer = BoxerStats.SERIES_TIME;
        seriesCount++;
    }

    /// <summary>
    /// Press: LevelManager prices the hit for the current series, and if the boxer can attack, one
    /// upper hit is thrown, the series extended and charging started. Release: only the player
    /// turns the held charge into a combo, 3 hits at 800 ms or more and 2 at 400 ms or more; a
    /// shorter hold just ends charging.
    /// </summary>
    public void Attack(bool pressed)
    {
        if (pressed)
        {
            // A player can't interrupt a running animation; rivals can.
            if (isPlayingAnimation && isPlayer)
                return;
            float energyCost = LevelManager.Instance.GetBoxerSeriesHitCost(this, BoxerStats.ENERGY_COST_UPPER);

            if (!LevelManager.Instance.canBoxerAttack(this, energyCost))
            {
                return;
            }
            charge = 0;
            isCharging = true;
            isAttacking = true;
            bool landed = LevelManager.Instance.damageOtherBoxer(this, BoxerStats.HEALTH_DMG_UPPER, true);
            hitsScore += (landed) ? 1 : 0;
            hitsLanded += (landed) ? 1 : 0;

            energy -= energyCost;
            
            UIManager.Instance.updateBoxerUI(this);

            IncBoxerSeriesHitCount();

            isPlayingAnimation = true;
            if (UnityEngine.Random.Range(0, 2) == 0)
                UpdateAnimation("hit_up_right", 1);
            else
                UpdateAnimation("hit_up_left", 1);
        }
        else
        {
            if (!isCharging)
            {
                return;
            }
            if (isPlayer)
            {
                if (charge >= BoxerStats.COMBO_CHARGE_TIME)
                {
                    BoxerMoveCombo(true, 3);
                }
                else if (charge >= BoxerStats.COMBO_CHARGE_TIME / 2)
                {
                    BoxerMoveCombo(true, 2);
                }
            }
            charge = 0;
            isCharging = false;

        }
        // Cleared on both paths, so isAttacking is true only during the call itself.
        isAttacking = false;


    }

    /// <summary>
    /// Same press and release pattern as Attack, using the down-hit cost and damage. Unlike Attack,
    /// charging starts before the energy check, so a held press still charges when the single hit
    /// couldn't be afforded.
    /// </summary>
    public void PushAttack(bool pressed)
    {
        if (pressed)
        {
            if (isPlayingAnimation && isPlayer)
                return;
            isCharging = true;
            charge = 0;
            float energyCost = LevelManager.Instance.GetBoxerSeriesHitCost(this, BoxerStats.ENERGY_COST_DOWN);

            if (!LevelManager.Instance.canBoxerAttack(this, energyCost))
            {
                return;
            }
            isAttacking = true;

            bool landed = LevelManager.Instance.damageOtherBoxer(this, BoxerStats.HEALTH_DMG_DOWN, false);
            isPlayingAnimation = true;

            hitsScore += (landed) ? 1 : 0;
            hitsLanded += (landed) ? 1 : 0;
            energy -= energyCost;
            
            UIManager.Instance.updateBoxerUI(this);

            IncBoxerSeriesHitCount();

            if (UnityEngine.Random.Range(0, 2) == 0)
                UpdateAnimation("hit_combo2_up", 1);
            else
                UpdateAnimation("hit_down_left", 1);
        }
        else
        {
            if (!isCharging)
            {
                return;
            }
            if (isPlayer)
            {
                if (charge >= BoxerStats.COMBO_CHARGE_TIME)
                {
                    BoxerMoveCombo(false, 3);
                }
                else if (charge >= BoxerStats.COMBO_CHARGE_TIME / 2)
                {
                    BoxerMoveCombo(false, 2);
                }
            }
            charge = 0;
            isCharging = false;

        }
        isAttacking = false;

    }

    /// <summary>
    /// canBoxerAttack must pass for the two-hit cost. If it fails for the three-hit cost, a
    /// requested 3 is lowered to 2. A landed 3-hit combo adds 3 to hitsScore and 2 to combosLanded.
    /// </summary>
    public void BoxerMoveCombo(bool isUpAttack, int comboNum)
    {
        if (!LevelManager.Instance.canBoxerAttack(this, BoxerStats.ENERGY_COST_COMBO2X))
        {
            return;
        }
        if (!LevelManager.Instance.canBoxerAttack(this, BoxerStats.ENERGY_COST_COMBO3X))
        {
            comboNum = 2;
        }
        isAttacking = true;

        float dmg = 0;
        float energyCost = 0;
        switch (comboNum)
        {
            case 2:
                dmg = BoxerStats.HEALTH_DMG_COMBO2X;
                energyCost = BoxerStats.ENERGY_COST_COMBO2X;
                break;

            case 3:
                dmg = BoxerStats.HEALTH_DMG_COMBO3X;
                energyCost = BoxerStats.ENERGY_COST_COMBO3X;
                break;
        }

        bool landed = LevelManager.Instance.damageOtherBoxer(this, dmg, isUpAttack);
        hitsScore += (landed) ? comboNum : 0;
        combosLanded += (landed) ? (comboNum - 1) : 0;
        energy -= energyCost;
        // Up combos always use the two-hit animation name, for example hit_combo2_up_E when
        // landed; down combos keep their count, such as hit_combo3_down.
        if (isUpAttack) comboNum = 2;

        isPlayingAnimation = true;
        string comboAnimName = "hit_combo" + comboNum + ((isUpAttack) ? "_up" : "_down") + ((landed) ? "_E" : "");

        UpdateAnimation(comboAnimName, 1);

        isCharging = false;
    }

    /// <summary>
    /// The first press plays the one-shot block1 entry through BlockTransition. Later presses while
    /// held start the looping block2 once nothing is playing. Release plays block3 once and rearms
    /// the entry for the next block.
    /// </summary>
    public void Block(bool isPressed)
    {
        isBlocking = isPressed;
        if (isPressed)
        {
            if (!startBlocking)
            {
                startBlocking = true;
                isPlayingAnimation = true;
                StartCoroutine(nameof(BlockTransition));
            }
            else
            {

                if (!isPlayingAnimation)
                {
                    UpdateAnimation("block2", -1);
                    isPlayingAnimation = true;
                }
            }

        }
        else
        {
            startBlocking = false;
            UpdateAnimation("block3", 1);
            isPlayingAnimation = true;
        }

    }

    IEnumerator BlockTransition()
    {
        UpdateAnimation("block1", 1);
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Pushes the boxer with a one-off impulse of 300 along x, positive for the player and negative
    /// for the rival, and plays walking for one second before stopping it. The body is made Dynamic
    /// so the force takes effect; its type is restored afterwards, except that the rival ends
    /// Kinematic.
    /// </summary>
    IEnumerator KickBack()
    {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        RigidbodyType2D rigidbodyTypeCache = rb.bodyType;
        rb.bodyType = RigidbodyType2D.Dynamic;
        int negativeFactor = (isPlayer) ? 1 : -1;

        rb.velocity = Vector2.zero;
        rb.AddForce(new Vector2(negativeFactor * 300, 0), ForceMode2D.Impulse);

        isWalking = true;
        isPlayingAnimation = false;
        UpdateAnimation("walking", -1);
        yield return new WaitForSeconds(1.0f);
        rb.velocity = Vector2.zero;
        rb.bodyType = rigidbodyTypeCache;
        if (!isPlayer)
        {
            rb.bodyType = RigidbodyType2D.Kinematic;
        }
    }



}
