/*
 * Drives a computer-controlled boxer by turning a queue of timed moves into calls on its Character
 * component. Each Update, unless the level has ended, the game is paused or the boxer is knocked
 * down, OpponentBehavFunc counts down the current move's delay, performs the move through
 * GetMovementFunc, and refills the queue from MovesGenerator once it runs dry. MovesGenerator
 * picks one of four per-tournament generators. These read the distance to the other boxer, energy
 * and blocking state, and enqueue a short batch, often through helpers such as generateAttack.
 * Walking runs as the Move coroutine, which shares the walk flag with GetMovementFunc so that any
 * later move ends a walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rival : MonoBehaviour {
    public BehavData behavData;
    public Character boxer;
    Vector2 velocity;
    public float speed;
    bool walk;
    /// <summary>
    /// Set for a 2160-pixel-wide screen; Start rescales it to the actual width, so 1080 pixels
    /// gives 150. The generators and Move compare it with distances between transform positions.
    /// </summary>
    float maxDistance = 300f;
    float moveTime = 1f;
    void Start() {
        boxer = GetComponent<Character>();
        // Forces the next OpponentBehavFunc call to build a fresh schedule, whose first move is
        // the opening WalkRight.
        behavData = null;
        OpponentBehavFunc();
        maxDistance = (maxDistance / 2160f) * Screen.width;
        Debug.Log(maxDistance);
    }

    /// <summary>
    /// Advances the schedule by one frame. A null actualMove means the next move must be dequeued,
    /// and an empty queue is refilled from MovesGenerator first; that call must leave at least one
    /// move, because Queue.Dequeue throws when empty. Each delay runs from the moment the previous
    /// move was performed, so Upper at 0.0 then Upper at 0.4 fires the second 0.4 s after the
    /// first. The delay is reduced in the same call that dequeues, so a delay shorter than one
    /// frame fires at once.
    /// </summary>
    public void OpponentBehavFunc() {
        if (behavData == null) {
            initBehavData();
        }
        if (behavData.actualMove == null) {
            if (behavData.moves.Count == 0) {
                MovesGenerator();
            }
            behavData.actualMove = behavData.moves.Dequeue();
            behavData.actualMoveIdx = 0;
            behavData.delay = behavData.actualMove.delay;

        }
        behavData.delay -= Time.deltaTime;
        if (behavData.delay <= 0) {
            GetMovementFunc(behavData.actualMove.move);
            // Trace for a three-move batch: after the first move runs, idx 1 is below the two
            // still queued, so the second is taken at once; after the second, idx 2 is not below
            // one, so the third waits for a fresh dequeue on the next call.
            behavData.actualMoveIdx++;
            // The position within the batch is compared with the moves still queued. Below that
            // count the next queued move is taken at once; otherwise the next call dequeues one.
            if (behavData.actualMoveIdx >= behavData.moves.Count) {
                behavData.actualMove = null;
            } else {
                behavData.actualMove = behavData.moves.Dequeue();
                // The next delay replaces whatever remains rather than adding to it, so time
                // overshooting the previous delay is dropped.
                behavData.delay = behavData.actualMove.delay;
            }
            return;
        }
    }

    /// <summary>
    /// Fills the empty queue with a batch for the current GameManager tournament type; each of the
    /// four generators enqueues at least one move on every path.
    /// </summary>
    private void MovesGenerator() {

        switch (GameManager.Instance.typeOfGame) {
            case LevelManager.TypesOfTournament.UNDERGROUND:
                boxerMovesUnderground();
                break;
            case LevelManager.TypesOfTournament.CLUB:
                boxerMovesClub();
                break;
            case LevelManager.TypesOfTournament.TOURNAMENT:
                boxerMovesTournament();
                break;
            case LevelManager.TypesOfTournament.CHAMPIONSHIP:
                boxerMovesChampionship();
                break;
        }
    }

    /// <summary>
    /// Performs one dequeued move on the boxer. Clearing walk first makes any non-walk move stop a
    /// running Move coroutine at its next frame check, while the walk cases set it back to true.
    /// Charging only sets isCharging and matches no switch case.
    /// </summary>
    void GetMovementFunc(MoveType move) {
        if (move == MoveType.Charging) {
            boxer.isCharging = true;
        }
        walk = false;
        switch (move) {
            case MoveType.Combo:
                boxer.BoxerMoveCombo(true, 2);
                break;
            case MoveType.Upper:
                boxer.Attack(true);
                boxer.Attack(false);
                break;
            case MoveType.Down:
                boxer.PushAttack(true);
                boxer.Attack(false);
                break;
            case MoveType.EnterBlock:
                boxer.Block(true);
                break;
            case MoveType.LeaveBlock:
                boxer.Block(false);
                break;
            case MoveType.WalkLeft:
                walk = true;
                // The coroutine is started by name, so renaming Move breaks this without a compile
                // error. A walk still running is stopped first, so two never move the boxer.
                StopCoroutine("Move");
                StartCoroutine("Move", -speed);
                break;
            case MoveType.WalkRight:
                walk = true;
                StopCoroutine("Move");
                StartCoroutine("Move", speed);
                break;
        }
    }

    /// <summary>
    /// Rerolls the opponent's four stats for the tournament type. UNDERGROUND replaces them with
    /// small values, because integer Random.Range excludes its maximum: power 1 to 3, defense 1 to
    /// 4, health 1 to 2, regen 1 to 3. The other types add floor(power × factor), where the factor
    /// ranges from -2.5 to 2.49 for CLUB, -1 to 4.99 for TOURNAMENT and -1 to 9.99 for
    /// CHAMPIONSHIP.
    /// </summary>
    public void NerfOpponentStats() {
        switch (GameManager.Instance.typeOfGame) {
            case LevelManager.TypesOfTournament.UNDERGROUND:
                boxer.power = 1 + Random.Range(0, 3);
                boxer.defense = 1 + Random.Range(0, 4);
                boxer.health = 1 + Random.Range(0, 2);
                boxer.regen = 1 + Random.Range(0, 3);
                break;
            case LevelManager.TypesOfTournament.CLUB:
                boxer.power = boxer.power + Mathf.Floor(boxer.power * (Random.Range(-250, 250) / 100f));
                // The defense, health and regen changes are scaled from power as just updated
                // above, not from each stat's own value.
                boxer.defense = boxer.defense + Mathf.Floor(boxer.power * (Random.Range(-250, 250) / 100f));
                boxer.health = boxer.health + Mathf.Floor(boxer.power * (Random.Range(-250, 250) / 100f));
                boxer.regen = boxer.regen + Mathf.Floor(boxer.power * (Random.Range(-250, 250) / 100f));
                break;
            case LevelManager.TypesOfTournament.TOURNAMENT:
                boxer.power = boxer.power + Mathf.Floor(boxer.power * (Random.Range(-100, 500) / 100f));
                boxer.defense = boxer.defense + Mathf.Floor(boxer.power * (Random.Range(-100, 500) / 100f));
                boxer.health = boxer.health + Mathf.Floor(boxer.power * (Random.Range(-100, 500) / 100f));
                boxer.regen = boxer.regen + Mathf.Floor(boxer.power * (Random.Range(-100, 500) / 100f));
                break;
            case LevelManager.TypesOfTournament.CHAMPIONSHIP:
                boxer.power = boxer.power + Mathf.Floor(boxer.power * (Random.Range(-100, 1000) / 100f));
                boxer.defense = boxer.defense + Mathf.Floor(boxer.power * (Random.Range(-100, 1000) / 100f));
                boxer.health = boxer.health + Mathf.Floor(boxer.power * (Random.Range(-100, 1000) / 100f));
                boxer.regen = boxer.regen + Mathf.Floor(boxer.power * (Random.Range(-100, 1000) / 100f));
                break;
        }
        // Floors the stats after the reroll: a CLUB roll of -100 on power 10 gives 10 + floor(-10)
        // = 0, which is reset here to 1.
        if (boxer.power <= 0) {
            boxer.power = 1f;
        }
        if (boxer.defense <= 0) {
            boxer.defense = 1f;
        }
        if (boxer.regen <= 0) {
            boxer.regen = 1f;
        }
        // Outside UNDERGROUND, health of 110 or less becomes 110; UNDERGROUND health keeps its 1
        // to 2 roll.
        if (boxer.health <= 110 && GameManager.Instance.typeOfGame != LevelManager.TypesOfTournament.UNDERGROUND) {
            boxer.health = 110f;
        }
    }

    /// <summary>
    /// Walks for up to moveTime seconds at moveSpeed units per second, stopping early when walk is
    /// cleared or, walking in, the player is within maxDistance.
    /// </summary>
    public IEnumerator Move(float moveSpeed) {
        walk = true;
        float time = this.moveTime;
        boxer.UpdateAnimation("walking");
        while (time >= 0f) {

            // Translate moves the boxer along its own x axis. The step comes before the stop
            // checks, so every run moves for at least one frame.
            transform.Translate(Time.deltaTime * moveSpeed, 0f, 0f);
            time -= Time.deltaTime;

            // The closeness check applies only to a positive speed; a negative-speed walk runs for
            // the full time unless walk is cleared.
            if (!walk || (moveSpeed > 0 && Vector3.Distance(LevelManager.Instance.player.transform.position, transform.position) < maxDistance)) {
                break;
            }
            yield return null;
        }
        // Not reached when StopCoroutine ends this run, so the walking animation and the walk flag
        // stay set until the next Move finishes.
        boxer.UpdateAnimation("standing");
        walk = false;
    }

    public enum MoveType {
        Charging,   //0
        Combo,      //1
        Upper,      //2
        Down,       //3
        EnterBlock, //4
        LeaveBlock, //5
        WalkLeft,   //6
        WalkRight   //7
    }

    /// <summary>
    /// Queues a right walk 0.5 s after the previous move. A boxer blocking now gets LeaveBlock
    /// first, with the walk 1.0 s later. isBlocking is read when the batch is built, not when it
    /// runs.
    /// </summary>
    private void GenerateWalkRight() {
        float time = 0.5f;
        if (boxer.isBlocking) {
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 0f));
            time += 0.5f;
        }
        behavData.moves.Enqueue(new Moves(MoveType.WalkRight, time));
    }

    /// <summary>
    /// Mirror of GenerateWalkRight, queueing WalkLeft.
    /// </summary>
    private void GenerateWalkLeft() {
        float time = 0.5f;
        if (boxer.isBlocking) {
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 0f));
            time += 0.5f;
        }
        behavData.moves.Enqueue(new Moves(MoveType.WalkLeft, time));
    }

    /// <summary>
    /// Schedule for OpponentBehavFunc. actualMove is the move waiting to fire, or null when the
    /// next move must be dequeued; delay is its remaining seconds; actualMoveIdx counts the moves
    /// fired since the last dequeue from null.
    /// </summary>
    public class BehavData {

        public Moves actualMove;
        public Queue<Moves> moves;
        public int actualMoveIdx;
        public float delay;
    }

    /// <summary>
    /// One scheduled move, with the seconds to wait after the previous move fires.
    /// </summary>
    public class Moves {
        public MoveType move;
        public float delay;

        public Moves(MoveType move, float delay) {
            this.move = move;
            this.delay = delay;
        }
    }

    /// <summary>
    /// Starts a fresh schedule whose first move is a near-immediate WalkRight; actualMove stays
    /// null, so the next call dequeues it.
    /// </summary>
    public void initBehavData() {
        behavData = new BehavData();
        behavData.moves = new Queue<Moves>();
        behavData.moves.Enqueue(new Moves(MoveType.WalkRight, 0.001f));
        behavData.delay = 0;
    }

    /// <summary>
    /// Nothing advances while the level has ended, the boxer is knocked down or the game is paused,
    /// so queued delays freeze rather than run out. Standing is forced only when neither a walk nor
    /// an animation is running.
    /// </summary>
    void Update() {
        if (LevelManager.Instance.hasEnded || boxer.isKnocked)
            return;
        if (LevelManager.Instance.IsPaused) {
            return;
        }
        if (!this.walk && !boxer.isPlayingAnimation) {
            boxer.isWalking = false;
            boxer.UpdateAnimation("standing");
        }
        OpponentBehavFunc();
    }

    /// <summary>
    /// Beyond maxDistance the boxer walks right. Otherwise a roll from 0 to 999 gives WalkLeft for
    /// 0 to 200 (about 20%) and a one-second block for 201 to 500 (30%). For the rest, a second
    /// roll picks one of five Upper/Down strings in bands of about 20%. Distances use only x and y.
    /// </summary>
    public void boxerMovesUnderground() {
        Character boxerC = GetComponent<Character>();
        Character otherBoxer = LevelManager.Instance.getOtherBoxer(boxerC);
        if (Vector2.Distance(boxerC.transform.position, otherBoxer.transform.position) > maxDistance) {
            behavData.moves.Enqueue(new Moves(MoveType.WalkRight, 0.5f));
            return;
        }
        int rand = Random.Range(0, 1000);
        if (rand <= 200) {
            behavData.moves.Enqueue(new Moves(MoveType.WalkLeft, 0.5f));
            return;
        } else if (rand <= 500) {
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0.0f));
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 1.0f));
            return;
        } else {
            rand = Random.Range(0, 1000);
            if (rand <= 200) {
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.4f));
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.4f));
                return;
            } else if (rand <= 400) {
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.4f));
                return;
            } else if (rand <= 600) {
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.4f));
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.4f));
                return;
            } else if (rand <= 800) {
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.4f));
                return;
            }
            behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.0f));
            behavData.moves.Enqueue(new Moves(MoveType.Down, 0.4f));
            behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.4f));
            return;
        }
    }

    /// <summary>
    /// Same shape as the underground batch with different odds: WalkLeft for 0 to 80, a 0.4 s block
    /// for 81 to 200, and 0.8 s gaps in the three-hit strings. The top band charges, then fires a
    /// Combo 0.6 s later.
    /// </summary>
    public void boxerMovesClub() {
        Character boxerC = GetComponent<Character>();
        Character otherBoxer = LevelManager.Instance.getOtherBoxer(boxerC);

        if (Vector2.Distance(boxerC.transform.position, otherBoxer.transform.position) > maxDistance) {
            behavData.moves.Enqueue(new Moves(MoveType.WalkRight, 0.5f));
            return;
        }
        int rand = Random.Range(0, 1000);
        if (rand <= 80) {
            behavData.moves.Enqueue(new Moves(MoveType.WalkLeft, 0.5f));
            return;
        } else if (rand <= 200) {
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0.0f));
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 0.4f));
            return;
        } else {
            rand = Random.Range(0, 1000);
            if (rand <= 200) {
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.4f));
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.8f));
                return;
            } else if (rand <= 400) {
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.4f));
                return;
            } else if (rand <= 600) {
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.4f));
                behavData.moves.Enqueue(new Moves(MoveType.Upper, 0.8f));
                return;
            } else if (rand <= 800) {
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.0f));
                behavData.moves.Enqueue(new Moves(MoveType.Down, 0.4f));
                return;
            }
            behavData.moves.Enqueue(new Moves(MoveType.Charging, 0));
            behavData.moves.Enqueue(new Moves(MoveType.Combo, 0.6f));
            return;
        }
    }

    /// <summary>
    /// Energy thresholds sit at 20%, 50% and 70% of BoxerStats.MAX_ENERGY, and the first check that
    /// returns decides the batch. Below half energy, a 1.5 s block pair is queued and generation
    /// continues, so further moves are appended after it.
    /// </summary>
    public void boxerMovesTournament() {
        Character boxerC = GetComponent<Character>();
        Character otherBoxer = LevelManager.Instance.getOtherBoxer(boxerC);
        float distance = Vector2.Distance(boxerC.transform.position, otherBoxer.transform.position);
        float boxerEnergy = boxerC.energy;
        double mediumEnergy = BoxerStats.MAX_ENERGY * 0.2;
        double highEnergy = BoxerStats.MAX_ENERGY * 0.5;
        double veryHighEnergy = BoxerStats.MAX_ENERGY * 0.7;
        if (distance > maxDistance + 100) {
            GenerateWalkRight();
            return;
        }
        if (boxerC.isBlocking && Random.Range(0, 1000) <= 500) {
            GenerateWalkLeft();
            return;
        }
        // Energy exactly at 50% is neither above nor below highEnergy, so it skips both this walk
        // and the block pair.
        if (boxerEnergy > highEnergy && distance > maxDistance) {
            GenerateWalkRight();
            return;
        }
        if (boxerEnergy < highEnergy) {
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0.0f));
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 1.5f));
        }

        if (boxerEnergy > veryHighEnergy) {
            int rand = Random.Range(0, 1000);
            if (rand <= 100) {
                behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0));
                return;
            }
            if (rand <= 300) {
                generateAttack();
                return;
            }
            generateCombo();
            return;
        }
        // Below 20%: Random.Range(0, 100) <= 20 matches 21 of 100 values, so about 21% attack and
        // the rest hold a block.
        if (boxerEnergy < mediumEnergy) {
            if (Random.Range(0, 100) <= 20) {
                generateAttack();
                return;
            }
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0));
            return;
        }
        // Between 20% and 70%: about 21% block, otherwise attack.
        if (Random.Range(0, 100) <= 20) {
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0));
            return;
        }

        generateAttack();
    }

    /// <summary>
    /// Uses thresholds at 30% and 50% of MAX_ENERGY. Unlike the tournament batch, it reacts to the
    /// other boxer: it answers a block with a Down attack and, about 40% of the time, an attack
    /// with a block.
    /// </summary>
    public void boxerMovesChampionship() {
        Character boxerC = GetComponent<Character>();
        Character otherBoxer = LevelManager.Instance.getOtherBoxer(boxerC);
        float distance = Vector2.Distance(boxerC.transform.position, otherBoxer.transform.position);
        float boxerEnergy = boxerC.energy;
        double mediumEnergy = BoxerStats.MAX_ENERGY * 0.3;
        double highEnergy = BoxerStats.MAX_ENERGY * 0.5;
        if (distance > maxDistance + 100) {
            GenerateWalkRight();
            return;
        }
        if (boxerEnergy < mediumEnergy && distance > maxDistance) {
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0.0f));
            return;
        }
        if (boxerEnergy < highEnergy) {
            // Below half energy, a distance under 4 walks away; otherwise a block starts after 1.5
            // s.
            if (distance < 4) {
                GenerateWalkLeft();
                return;
            }
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 1.5f));
            return;
        }
        if (distance > maxDistance) {
            GenerateWalkRight();
            return;
        }
        if (otherBoxer.isBlocking) {
            generateDownAttack();
            return;
        }

        if (otherBoxer.isAttacking && Random.Range(0, 1000) <= 400) {
            behavData.moves.Enqueue(new Moves(MoveType.EnterBlock, 0));
            return;
        }

        // Values 0 to 500 of 1000 give a Combo, just over half; the rest attack.
        if (Random.Range(0, 1000) <= 500) {
            generateCombo();
            return;
        }
        generateAttack();
    }

    /// <summary>
    /// Queues a string of Upper and Down hits starting after 0.5 s, or after 1.0 s behind a
    /// LeaveBlock when blocking. Since delays are relative, each later hit waits longer: when not
    /// blocking, Down, Upper, Down fire about 0.5, 1.5 and 3.0 s after the batch starts.
    /// </summary>
    private void generateAttack() {
        float time = 0.5f;
        if (boxer.isBlocking) {
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 0f));
            time += 0.5f;
        }
        int randAux = Random.Range(0, 1000);
        // About half the time a single Down is queued, preceded in half of those cases by an Upper
        // with the same delay.
        if (randAux <= 500) {
            if (Random.Range(0, 1000) < 500) {
                behavData.moves.Enqueue(new Moves(MoveType.Upper, time));
            }
            behavData.moves.Enqueue(new Moves(MoveType.Down, time));
            return;
        }
        randAux = Random.Range(0, 1000);
        if (randAux <= 250) {
            behavData.moves.Enqueue(new Moves(MoveType.Upper, time));
            behavData.moves.Enqueue(new Moves(MoveType.Upper, time + 0.5f));
            return;
        } else if (randAux <= 500) {
            behavData.moves.Enqueue(new Moves(MoveType.Down, time));
            behavData.moves.Enqueue(new Moves(MoveType.Down, time + 0.5f));
            return;
        } else if (randAux <= 750) {
            behavData.moves.Enqueue(new Moves(MoveType.Down, time));
            behavData.moves.Enqueue(new Moves(MoveType.Upper, time + 0.5f));
            behavData.moves.Enqueue(new Moves(MoveType.Down, time + 1f));
            return;
        }
        behavData.moves.Enqueue(new Moves(MoveType.Upper, time));
        behavData.moves.Enqueue(new Moves(MoveType.Down, time + 0.5f));
        behavData.moves.Enqueue(new Moves(MoveType.Upper, time + 1f));
        return;
    }

    /// <summary>
    /// Queues a single Down, placed after a LeaveBlock when blocking.
    /// </summary>
    public void generateDownAttack() {
        float time = 0.5f;
        if (boxer.isBlocking) {
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 0f));
            time += 0.5f;
        }
        behavData.moves.Enqueue(new Moves(MoveType.Down, time));
    }
    /// <summary>
    /// Queues a Combo, with Charging one second earlier unless isCharging is already set. A
    /// blocking boxer first gets LeaveBlock, and every later move shifts by one second. time is an
    /// int, widened to float by the Moves constructor.
    /// </summary>
    public void generateCombo() {
        int time = 0;
        if (boxer.isBlocking) {
            behavData.moves.Enqueue(new Moves(MoveType.LeaveBlock, 0f));
            time += 1;
        }
        if (boxer.isCharging) {
            behavData.moves.Enqueue(new Moves(MoveType.Combo, time));
            return;
        }
        behavData.moves.Enqueue(new Moves(MoveType.Charging, time));
        behavData.moves.Enqueue(new Moves(MoveType.Combo, time + 1));
    }
}
