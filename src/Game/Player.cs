/*
 * Drives the player character: reads keyboard input into a direction and per-form flags, moves and
 * turns a CharacterController, applies its own gravity, and swaps between human, raven and wolf
 * child models. Input polling, energy regeneration and animator updates run in UpdateActive, while
 * movement and gravity run in FixedUpdate using the direction and flags left by the last poll.
 * Space performs the current form's action: the raven flaps, the human jumps and the wolf sneaks.
 * Flapping and sneaking draw on an energy pool that refills only while grounded. MoveTo starts a
 * scripted walk that ends by raising OnArrived, and KillPlayer stops input and raises OnDeath with
 * a message.
 */
namespace Tordalio.Game
{
    using Tordalio.Sound;
    using UnityEngine;

    /// <summary>
    /// Unity adds a CharacterController when this component is attached, so the GetComponent call
    /// in Awake finds one.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class Player : State
    {
        #region Properties
        /// <summary>
        /// Selects which child model is shown and which speed, gravity and Space action apply;
        /// SwitchForm is the path that checks the collected masks, while assigning this field
        /// directly does not.
        /// </summary>
        public PlayerForm currentPlayerForm;

        /// <summary>
        /// Lower bounds on verticalVelocity.y, in units per second because ApplyGravity scales the
        /// move by the timestep.
        /// </summary>
        public float TerminalVelocity = -8.9f;
        public float RavenTerminalVelocity = -1.0f;
        /// <summary>
        /// Added once per FixedUpdate while airborne and not scaled by time, so from rest a human
        /// reaches -8.9 after about 10 steps, and a raven passes -1.0 on its 12th step (-0.089 x 12
        /// = -1.068) and is clamped there.
        /// </summary>
        public Vector3 Gravity = new Vector3(0.0f, -0.89f, 0.0f);
        public Vector3 RavenGravity = new Vector3(0.0f, -0.089f, 0.0f);

        public float WolfSpeed = 5.0f;
        public float WalkSpeed = 2.5f;
        public float SneakSpeed = 2.0f;

        /// <summary>
        /// Degrees of yaw per second while A or D is held.
        /// </summary>
        public float TurnSpeed = 35.0f;
        public float JumpStrength = 10.0f;
        public float FlapStrength = 2.0f;
        /// <summary>
        /// Charged on each OnSpacePress call that acts, which means every poll with Space held, not
        /// per second.
        /// </summary>
        public float RavenFlapCost = 5.0f;
        public float WolfSneakCost = 1.0f;

        /// <summary>
        /// Both the energy cap and the starting energy, since Awake copies it into energy.
        /// </summary>
        public float TotalEnergy = 25.0f;
        public float EnergyRegenSpeed = 0.25f;
        public float EnergyRegenDelay = 1.0f;

        private float energy;
        /// <summary>
        /// Earliest Time.time at which regeneration may resume; UseEnergy pushes it
        /// EnergyRegenDelay seconds ahead.
        /// </summary>
        private float timer;

        public LayerMask terrainCollisionMask;

        private CharacterController controller;
        /// <summary>
        /// Each axis ends up as -1, 0 or 1; holding opposite keys, such as W and S, cancels to 0.
        /// </summary>
        private int dirX, dirZ;

        private bool alive = true;

        private GameObject humanForm;
        private GameObject ravenForm;
        private GameObject wolfForm;

        private Animator ravenAC;
        private Animator humanAC;
        private Animator wolfAC;

        /// <summary>
        /// Only y is set or read here; ApplyGravity moves the controller by it each physics step.
        /// </summary>
        public Vector3 verticalVelocity = new Vector3();

        public bool grounded;
        private bool ascending;
        private bool moving;
        private bool sneaking;

        public bool control = true;

        /// <summary>
        /// Replaced in Awake by the ParticleSystem on the "ChangeEffect" child.
        /// </summary>
        private ParticleSystem changeEffect = new ParticleSystem();

        /// <summary>
        /// Compared with a squared distance, so 0.2 means arrival within about 0.447 units.
        /// </summary>
        private float minDist = 0.2f;
        private Vector3 moveTarget;
        /// <summary>
        /// One timer is shared by the wolf run, human run and flap sounds, so a recent sound of one
        /// kind delays the others.
        /// </summary>
        public float sfxTimer;

        public float FlapFrequency = 0.75f;
        public float WolfRunFrequency = 0.2f;
        public float HumanRunFrequency = 0.4f;
        #endregion

        #region Animator_Parameters
        private static string ANIM_GROUNDED = "Grounded";
        private static string ANIM_ASCENDING = "Ascending";
        private static string ANIM_MOVING = "Moving";
        private static string ANIM_TIRED = "Tired";
        private static string ANIM_SNEAKING = "Sneaking";
        #endregion

        #region Enumerators
        public enum PlayerForm
        {
            Human = 0,
            Raven = 1,
            Wolf = 2
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// hasWon is true only for the Victory reason.
        /// </summary>
        public delegate void OnDeathEvent(string causeOfDeath, bool hasWon = false);
        public event OnDeathEvent OnDeath;

        public delegate void ArrivedEvent();
        /// <summary>
        /// UpdateMoveToPos goes back to StateActive only when this event has a subscriber.
        /// </summary>
        public event ArrivedEvent OnArrived;
        #endregion

        #region CurrentStates
        /// <summary>
        /// State ID passed to SetState by MoveTo and matched in AssignNewState and FixedUpdate.
        /// </summary>
        public const int StateMoveToPos = 2;
        #endregion

        private bool showTired = false;

        /// <summary>
        /// Needs child objects named "Human", "Raven", "Wolf" and "ChangeEffect"; the form is
        /// applied before the checkpoint move and before the state is set.
        /// </summary>
        protected override void Awake()
        {
            controller = GetComponent<CharacterController>();
            humanForm = transform.Find("Human").gameObject;
            ravenForm = transform.Find("Raven").gameObject;
            wolfForm = transform.Find("Wolf").gameObject;

            ravenAC = ravenForm.GetComponent<Animator>();
            humanAC = humanForm.GetComponent<Animator>();
            wolfAC = wolfForm.GetComponent<Animator>();
            SetCurrentForm();

            changeEffect = transform.Find("ChangeEffect").GetComponent<ParticleSystem>();
            energy = TotalEnergy;

            // A checkpoint ID of 0 keeps the scene's placement. Otherwise the player moves to the
            // matching tree's respawn point; if several trees match, the last one found wins, and
            // if none match the position is unchanged.
            if (GameDataSingleton.Instance.currentSceneCheckPointID != 0)
            {
                var checkPointTrees = FindObjectsOfType<CheckPointTree>();
                foreach (CheckPointTree checkPointTree in checkPointTrees)
                {
                    if (checkPointTree.CheckPointID == GameDataSingleton.Instance.currentSceneCheckPointID)
                    {
                        transform.position = checkPointTree.respawnPosition.position;
                    }
                }
            }

            SetState(StateActive);
        }

        protected override void UpdateActive()
        {
            base.UpdateActive();

            PollInput();
            RegenEnergy();
            UpdateAnimator();
        }

        /// <summary>
        /// Movement runs at the physics rate; inside FixedUpdate Unity's Time.deltaTime returns the
        /// fixed timestep.
        /// </summary>
        private void FixedUpdate()
        {
            // Application.Quit has no effect in the editor.
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
            }

            if (currentStateID == StateActive)
            {
                UpdateMovement();
                ApplyGravity();
            }
            else if (currentStateID == StateMoveToPos)
            {
                WalkToTarget();
            }
        }

        private void PollInput()
        {
            // Returns before the reset, so the previous direction and flags stay in effect without
            // control; death clears the direction.
            if (!alive || !control) return;

            // Reset values
            ascending = false;
            // These reset on every poll, so sneaking and ascending last only while Space is held
            // and OnSpacePress sets them.
            sneaking = false;
            dirX = 0;
            dirZ = 0;

            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                dirZ++;
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                dirZ--;
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                dirX--;
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                dirX++;

            // Space key
            if (Input.GetKey(KeyCode.Space))
                OnSpacePress();

            // Player Form switch keys
            if (Input.GetKeyDown(KeyCode.Alpha1))
                SwitchForm(PlayerForm.Human);
            if (Input.GetKeyDown(KeyCode.Alpha2))
                SwitchForm(PlayerForm.Raven);
            if (Input.GetKeyDown(KeyCode.Alpha3))
                SwitchForm(PlayerForm.Wolf);
        }

        /// <summary>
        /// Clearing the direction stops input held before the walk from resuming after arrival,
        /// since PollInput keeps stale values while control is off.
        /// </summary>
        public void MoveTo(Vector3 pos)
        {
            dirX = 0;
            dirZ = 0;
            moveTarget = pos;
            SetState(StateMoveToPos);
        }

        /// <summary>
        /// Adds UpdateMoveToPos to the currentState delegate after the base class has assigned its
        /// own handlers.
        /// </summary>
        protected override void AssignNewState(int id)
        {
            base.AssignNewState(id);
            switch(id)
            {
                case StateMoveToPos:
                    currentState += UpdateMoveToPos;
                    break;
            }
        }

        /// <summary>
        /// Turns toward the target every update, while the FixedUpdate-driven WalkToTarget does the
        /// moving.
        /// </summary>
        private void UpdateMoveToPos()
        {
            LookAtTarget();
            if(EvaluateTarget() && OnArrived != null)
            {
                OnArrived();
                SetState(StateActive);
            }
        }

        private void WalkToTarget()
        {
            // The normalized direction keeps its y component, and gravity is not applied in this
            // state, so the walk heads straight at the target at WalkSpeed (2.5 units per second).
            Vector3 dir = (moveTarget - transform.position).normalized;
            dir *= WalkSpeed * Time.deltaTime;

            controller.Move(dir);
        }

        private void LookAtTarget()
        {
            Vector3 lookTarget = moveTarget;
            // Using the player's own height keeps the turn to yaw only.
            lookTarget.y = transform.position.y;
            transform.LookAt(lookTarget);
        }

        private bool EvaluateTarget()
        {
            float distance = (transform.position - moveTarget).sqrMagnitude;
            if(distance < minDist)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// moving is cleared each physics step and set again only by a rotation or move, and it
        /// feeds the animator's Moving parameter.
        /// </summary>
        private void UpdateMovement()
        {
            moving = false;
            if (dirX < 0)
                RotateLeft();
            if (dirX > 0)
                RotateRight();

            if (dirZ > 0)
                MoveForward();
            if (dirZ < 0)
                MoveBackward();
        }

        private void RotateLeft()
        {
            Vector3 currentRot = transform.eulerAngles;
            currentRot.y -= TurnSpeed * Time.deltaTime;
            transform.eulerAngles = currentRot;

            moving = true;
        }

        private void RotateRight()
        {
            Vector3 currentRot = transform.eulerAngles;
            currentRot.y += TurnSpeed * Time.deltaTime;
            transform.eulerAngles = currentRot;

            moving = true;
        }

        private void MoveForward()
        {
            if (!alive)
                return;

            Vector3 amount;
            // Forward speed by form: wolf 5, sneaking wolf 2, human and raven 2.5 units per
            // second.
            if (currentPlayerForm == PlayerForm.Wolf)
            {
                if (sneaking)
                {
                    amount = transform.forward * SneakSpeed;
                }
                else
                {
                    // Plays the wolf run sound at most every WolfRunFrequency (0.2 s).
                    if (Time.time > sfxTimer)
                    {
                        SoundManager.Instance.PlaySFX((int)Sound.Clip.WolfRun, 0.25f);
                        sfxTimer = Time.time + WolfRunFrequency;
                    }

                    amount = transform.forward * WolfSpeed;
                }
            }
            else
            {
                // The human run sound plays only on the ground, at most every 0.4 s; the raven
                // moves silently.
                if (grounded && Time.time > sfxTimer && currentPlayerForm == PlayerForm.Human)
                {
                    SoundManager.Instance.PlaySFX((int)Sound.Clip.HumanRun, 0.25f);
                    sfxTimer = Time.time + HumanRunFrequency;
                }
                amount = transform.forward * WalkSpeed;
            }
            controller.Move(amount * Time.deltaTime);

            moving = true;
        }

        private void MoveBackward()
        {
            // Backward speed is WalkSpeed in every form. This runs only while dirZ is negative,
            // and KillPlayer zeroes dirZ.
            Vector3 amount = -transform.forward * WalkSpeed;
            controller.Move(amount * Time.deltaTime);

            moving = true;
        }

        private void CheckGrounded()
        {
            // Grounded only if terrain on terrainCollisionMask lies within 0.1 units below the
            // transform's pivot.
            Ray ray = new Ray(transform.position, Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 0.1f, terrainCollisionMask))
            {
                grounded = true;
            }
            else
            {
                grounded = false;
            }
        }

        /// <summary>
        /// Picking the current form does nothing. Raven and wolf need their mask collected, and
        /// human is always allowed; the effect and sound play only when the form actually changes.
        /// </summary>
        public void SwitchForm(PlayerForm p)
        {
            if (p == currentPlayerForm)
                return;

            switch (p)
            {
                case PlayerForm.Raven:
                    if (!GameDataSingleton.Instance.RavenMaskCollected)
                        return;
                    break;
                case PlayerForm.Wolf:
                    if (!GameDataSingleton.Instance.WolfMaskCollected)
                        return;
                    break;
                default:break;
            }

            currentPlayerForm = p;

            changeEffect.Play();
            SoundManager.Instance.PlaySFX((int)Sound.Clip.Ability, 1.0f);
            SetCurrentForm();
        }

        /// <summary>
        /// Reports the flag from the latest poll, true only while a wolf is sneaking with Space
        /// held.
        /// </summary>
        public bool CheckSneaking()
        {
            return sneaking;
        }

        private void UpdateAnimator()
        {
            // Only the active form's Animator is updated; the wolf gets no Grounded value and the
            // human no Ascending.
            switch (currentPlayerForm)
            {
                case PlayerForm.Raven:
                    ravenAC.SetBool(ANIM_GROUNDED, grounded);
                    ravenAC.SetBool(ANIM_ASCENDING, ascending);
                    ravenAC.SetBool(ANIM_MOVING, moving);
                    break;
                case PlayerForm.Human:
                    humanAC.SetBool(ANIM_GROUNDED, grounded);
                    if (showTired)
                    {
                        humanAC.SetTrigger(ANIM_TIRED);
                        showTired = false;
                    }
                    humanAC.SetBool(ANIM_MOVING, moving);
                    break;
                case PlayerForm.Wolf:
                    wolfAC.SetBool(ANIM_MOVING, moving);
                    wolfAC.SetBool(ANIM_SNEAKING, sneaking);
                    break;
            }
        }

        /// <summary>
        /// Deactivates all three models first, so exactly one is active whenever the form is one of
        /// the three enum values.
        /// </summary>
        private void SetCurrentForm()
        {
            humanForm.SetActive(false);
            ravenForm.SetActive(false);
            wolfForm.SetActive(false);

            switch (currentPlayerForm)
            {
                case PlayerForm.Human:
                    humanForm.SetActive(true);
                    break;
                case PlayerForm.Raven:
                    ravenForm.SetActive(true);
                    break;
                case PlayerForm.Wolf:
                    wolfForm.SetActive(true);
                    break;
            }
        }

        private void RegenEnergy()
        {

            // Adds a fixed 0.25 per call rather than per second, so refilling from 0 to 25 takes
            // 100 calls, all of them grounded and past the delay.
            if(Time.time > timer && energy < TotalEnergy && grounded)
            {
                energy += EnergyRegenSpeed;
                if (energy > TotalEnergy)
                    energy = TotalEnergy;
            }
        }

        /// <summary>
        /// No lower bound here; callers check energy against the cost first, which keeps energy
        /// above zero.
        /// </summary>
        private void UseEnergy(float amount)
        {
            energy -= amount;
            timer = Time.time + EnergyRegenDelay;
        }

        private void ApplyGravity()
        {
            // Checking ground first lets this step's contact choose between accumulating gravity
            // and the grounded floor.
            CheckGrounded();

            if (currentPlayerForm == PlayerForm.Raven)
            {
                UpdateVerticalVelocity(RavenGravity);
                LimitVerticalVelocity(RavenTerminalVelocity);
            }
            else
            {
                UpdateVerticalVelocity(Gravity);
                LimitVerticalVelocity(TerminalVelocity);
            }

            controller.Move(verticalVelocity * Time.deltaTime);
        }

        private void UpdateVerticalVelocity(Vector3 velocity)
        {
            // Airborne: gravity accumulates each step. Grounded: y is raised to at least the
            // gravity value (e.g. -0.89), which keeps a small downward push but leaves an upward
            // jump or flap velocity untouched.
            if(!grounded)
                verticalVelocity += velocity;
            else if(verticalVelocity.y < velocity.y)
            {
                verticalVelocity.y = velocity.y;
            }
        }

        private void LimitVerticalVelocity(float limit)
        {
            // Example: a human falling at -9.79 is set back to -8.9.
            if (verticalVelocity.y < limit)
                verticalVelocity.y = limit;
        }

        private void OnSpacePress()
        {
            if (currentPlayerForm == PlayerForm.Raven)
            {
                if(grounded)
                {
                    // A flap from the ground is free and twice as strong (2 x 2 = 4).
                    verticalVelocity.y = FlapStrength * 2.0f;
                    ascending = true;
                    grounded = false;
                    SoundManager.Instance.PlaySFX((int)Sound.Clip.Flap, 1.0f);
                    sfxTimer = Time.time + FlapFrequency;
                }
                else if (energy > RavenFlapCost)
                {
                    // An airborne flap costs 5 and needs energy strictly above 5, so from a full
                    // 25 the raven gets four flaps (25, 20, 15, 10) before reaching 5.
                    verticalVelocity.y = FlapStrength;
                    grounded = false;
                    ascending = true;
                    UseEnergy(RavenFlapCost);

                    if (Time.time > sfxTimer)
                    {
                        SoundManager.Instance.PlaySFX((int)Sound.Clip.Flap, 1.0f);
                        sfxTimer = Time.time + FlapFrequency;
                    }
                }

            }
            else if(currentPlayerForm == PlayerForm.Human)
            {
                if (grounded)
                {
                    // With -0.89 per step, a jump at 10 keeps rising for 11 physics steps. If
                    // CheckGrounded still sees ground on the next step, the grounded branch keeps
                    // the upward velocity.
                    verticalVelocity.y = JumpStrength;
                    grounded = false;
                }
            }
            else // Wolf
            {
                // Costs 1 per poll with Space held, so from 25 a wolf sneaks for 24 polls and
                // stops once energy is down to 1.
                if (energy > WolfSneakCost)
                {
                    sneaking = true;
                    UseEnergy(WolfSneakCost);
                }
            }
        }

        public void ScrambleDirection()
        {
            Vector3 rotation = transform.eulerAngles;
            // The integer overload of Random.Range excludes its maximum, so the yaw is a whole
            // number from 0 to 359.
            rotation.y = Random.Range(0, 360);
            transform.eulerAngles = rotation;
        }

        public enum DeathReason
        {
            Drowning, Fall, Wendingo, Blizzard, Victory
        }

        public void KillPlayer(DeathReason reason)
        {
            // Stops input polling and clears the held direction. Each call dispatches OnDeath again.
            alive = false;
            dirX = 0;
            dirZ = 0;

            switch (reason)
            {
                case DeathReason.Drowning:
                    DispatchDeathEvent("If only I had learnt to swim...");
                    break;
                case DeathReason.Fall:
                    DispatchDeathEvent("I should've been more careful...");
                    break;
                case DeathReason.Wendingo:
                    DispatchDeathEvent("What was that thing?...");
                    break;
                case DeathReason.Blizzard:
                    DispatchDeathEvent("It's so cold... I think I'll just rest a minute...");
                    break;
                case DeathReason.Victory:
                    DispatchDeathEvent("To Be Continued... Thank you for playing", true);
                    break;
            }
        }

        private void DispatchDeathEvent(string message, bool hasWon = false)
        {
            // With no subscribers the event is skipped and nothing happens.
            OnDeath?.Invoke(message, hasWon);
        }

        /// <summary>
        /// While false, PollInput returns early, so held directions and flags from the last poll
        /// remain in effect.
        /// </summary>
        public void SetControl(bool value)
        {
            control = value;
        }

        public float GetEnergyPercent()
        {
            // The ratio of current energy to capacity, e.g. 10 of 25 gives 0.4; the clamp keeps
            // the result between 0 and 1.
            return Mathf.Clamp01(1.0f / TotalEnergy * energy);
        }

        public void CollectedFeather(float energyAwarded) {
            // Capped at TotalEnergy, so a feather at full energy adds nothing.
            energy += energyAwarded;
            if (energy > TotalEnergy)
                energy = TotalEnergy;
        }

        public void UpgradeEnergyCapacity(float amount)
        {
            // Raises the cap and the current energy by the same amount, e.g. 20/25 plus 5 becomes
            // 25/30.
            TotalEnergy += amount;
            energy += amount;
        }
    }
}
