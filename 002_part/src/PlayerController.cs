/*
 * Drives a Unity player that rolls on two wheel colliders. Start swaps in the saved character
 * model and loads its voice clips. Update reads grounding from wheel1 each frame to score
 * landings, drive the wheels, align the body to the ground and pick animations. FixedUpdate
 * measures speed and adds up air time and spin to detect flips. Grounding state (isGrounded,
 * groundHit) is refreshed in Update and read by FixedUpdate, Jump and the collision callbacks.
 * Landings report to the game controller through SendMessage and start SpeedBoost coroutines, and
 * most animation changes are copied to a MovementRecorder. Other scripts drive the player through
 * public methods such as Finish, Cannon, Swing, Boost, OpenShield and FallOut.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Character prefabs used only in Start, which instantiates one of them in place of the default
    /// model and then sets all three fields to null.
    /// </summary>
    public GameObject arniePrefab;
    public GameObject olofPrefab;
    public GameObject gertiePRefab;
    /// <summary>
    /// Helper transform whose local position is copied into the rigidbody's centre of mass:
    /// (0,-1,0) while grounded and the origin while airborne.
    /// </summary>
    public Transform centerOfMass;
    /// <summary>
    /// Only wheel1 decides whether the player is grounded; wheel2 only receives motor torque.
    /// </summary>
    public WheelCollider wheel1;
    public WheelCollider wheel2;
    public ParticleSystem grindParticles;
    public ParticleSystem doubleJumpSparks;
    public ParticleSystem speedBoostParticles;
    public ParticleSystem dustParticles;
    public ParticleSystem speedLines;
    public Animation model;
    public LayerMask terrainLayer;
    /// <summary>
    /// Compared with lastIsGrounded each frame to find the landing edge (false to true) and the
    /// takeoff edge (true to false).
    /// </summary>
    private bool isGrounded = true;
    private bool lastIsGrounded = true;
    /// <summary>
    /// Limits in degrees between the ground normal and the player's up vector. perfectAngle is
    /// tested first, so a perfect landing also falls inside goodAngle.
    /// </summary>
    public float goodAngle = 80;
    public float perfectAngle = 10;
    private int lastGroundedFrame;
    /// <summary>
    /// Consecutive flip-landing counters. Perfect landings raise both counters, a good landing
    /// clears only the perfect counter, and a bad landing clears both.
    /// </summary>
    private int goodLandingCombo = 0;
    private int perfectLandingCombo = 0;
    public float forwardForce = 10;
    public float speedCap = 10;
    public float groundDrag = 0.3f;
    public float jumpSpeed;
    public float spinTorque = 90;
    /// <summary>
    /// Time of the last jump. HoldJump uses it for the 0.2 s spin delay and the 0.55 s float
    /// window.
    /// </summary>
    private float jumpTime;
    private bool holdingJump;
    /// <summary>
    /// Restored by Update on upward-facing ground and by Swing. Cleared by a double jump, Cannon or
    /// falling over.
    /// </summary>
    private bool canDoubleJump = true;
    /// <summary>
    /// Turned off by Cannon and turned back on every grounded Update, so a hold-jump float cannot
    /// follow a cannon launch until the player lands.
    /// </summary>
    private bool canHoldJump = true;
    private WheelHit groundHit;
    /// <summary>
    /// Mode set through SetJumpRotate. When on, touch spin zones are ignored, holding jump spins
    /// the player after 0.2 s, and the player self-levels in the air while no key is held.
    /// </summary>
    private bool jumpRotate;
    private bool didAFlip;
    /// <summary>
    /// Running sum of the rigidbody's z angular velocity, sampled once per fixed step while
    /// airborne. Each time it passes ±flipThreshold it counts one flip and restarts from zero.
    /// </summary>
    private float totalSpinAngle;
    /// <summary>
    /// Starts at 180, becomes 360 after each counted flip, and is reset to 200 on every grounded
    /// fixed step.
    /// </summary>
    private float flipThreshold = 180;
    private int flips;
    private float airTime;
    private bool jumpRotateRight;
    private bool isSwinging;
    private bool raceOver;
    /// <summary>
    /// Set through RacePosition. Finish plays a win animation when it is below 4, which includes
    /// the default of 0.
    /// </summary>
    private int racePosition;
    private GameObject gameController;
    private Rigidbody myRigidbody;
    private Transform myTransform;
    private MovementRecorder ghostRecorder;
    /// <summary>
    /// Full velocity magnitude, vertical part included, written in FixedUpdate. Sounds, animations
    /// and the speed cap read it in Update.
    /// </summary>
    private float groundSpeed;
    /// <summary>
    /// True while the player lies on its side or back. Input is blocked, and any key press in that
    /// state counts toward tapCount.
    /// </summary>
    public bool fallenOver;
    /// <summary>
    /// Key presses while fallen over. More than 3 triggers the get-up-and-boost recovery in
    /// OnCollisionStay.
    /// </summary>
    private int tapCount;
    /// <summary>
    /// Set once by FallOut and never cleared here. Update and FixedUpdate return immediately while
    /// it is set.
    /// </summary>
    private bool isDead;
    public AudioSource rollerSound;
    public AudioSource wheelSpinSound;
    public AudioSource gravelSound;
    public AudioSource railGrindSound;
    public AudioSource windSound;
    public AudioClip jumpSound;
    public AudioClip speedBoost;
    public AudioClip smallBoostSound;
    public bool isInvincible;
    /// <summary>
    /// Start time and length of the last one-shot animation. Update chooses no locomotion or air
    /// loop animation until this window has passed.
    /// </summary>
    private float lastAnimationTime;
    private float lastAnimationLength;
    /// <summary>
    /// Makes the falling transition animation play once per airborne stretch. The JumpDownLoop
    /// animation follows it, and the flag is cleared on every grounded Update.
    /// </summary>
    private bool didTransitionDown;
    /// <summary>
    /// Voice clip sets loaded from Resources in Start. VoiceOver picks one element at random from
    /// the matching set.
    /// </summary>
    private object[] yayVoiceSamples;
    private object[] oofVoiceSamples;
    private object[] grumbleVoiceSamples;
    private object[] wooVoiceSamples;
    private object[] fallingVoiceSamples;
    private object[] imbalancedVoiceSamples;
    /// <summary>
    /// Time before which low-priority voice lines are dropped. VoiceOver sets it to the clip end
    /// plus 1 s.
    /// </summary>
    private float voiceTime;
    private bool reported3GoodLandings;
    private bool reported3PerfectLandings;
    /// <summary>
    /// First-time tutorial flags, read from PlayerPrefs where a missing key defaults to 1 (not yet
    /// seen). Each is saved as 0 once its tutorial is shown.
    /// </summary>
    private bool isFirstBadLanding;
    private bool isFirstSwing;
    GameController gc;
    public bool isTv;
    /// <summary>
    /// Per-frame spin requests. The touch path of GetInput clears them and then sets them again
    /// from active touches.
    /// </summary>
    public bool spinLeft;
    public bool spinRight;
    public GameObject shield;
    public Transform rebornPos;
    public virtual void Start()
    {
        // Reads whether the fall-over and swing tutorials are still unseen.
        isFirstBadLanding = PlayerPrefs.GetInt("FirstBadLanding", 1) == 1;
        isFirstSwing = PlayerPrefs.GetInt("FirstSwing", 1) == 1;
        myTransform = transform;
        myRigidbody = rigidbody;
        gameController = GameObject.FindGameObjectWithTag("GameController");
        gc = (GameController)(gameController.GetComponent(typeof(GameController)));
        ghostRecorder = (MovementRecorder)(GetComponent(typeof(MovementRecorder)));
        // The shield stays hidden until DoShield shows it.
        shield.renderer.enabled = false;
        // Particles are started with emission off, so later code only toggles enableEmission to
        // show or hide them.
        speedBoostParticles.enableEmission = false;
        speedBoostParticles.Play();
        grindParticles.enableEmission = false;
        grindParticles.Play();
        // GetInt returns 0 when no character was saved, which keeps the model already in the
        // scene. Values other than 0–3 leave the voice arrays unassigned.
        int character = PlayerPrefs.GetInt("CharacterSelected");
        if (character == 0)
        {
            yayVoiceSamples = Resources.LoadAll("Bunny/Win", typeof(AudioClip));
            oofVoiceSamples = Resources.LoadAll("Bunny/Hurt", typeof(AudioClip));
            grumbleVoiceSamples = Resources.LoadAll("Bunny/Lose", typeof(AudioClip));
            wooVoiceSamples = Resources.LoadAll("Bunny/Jump", typeof(AudioClip));
            fallingVoiceSamples = Resources.LoadAll("Bunny/Falling", typeof(AudioClip));
            imbalancedVoiceSamples = Resources.LoadAll("Bunny/Imbalanced", typeof(AudioClip));
        }
        else
        {
            if (character == 1)
            {
                // Destroys the default model's parent object, parents a new character at the
                // player's pose, and takes the Animation component from its first child.
                UnityEngine.Object.Destroy((model.transform.parent.gameObject));
                GameObject characterObject = (GameObject)UnityEngine.Object.Instantiate(arniePrefab, myTransform.position, myTransform.rotation);
                characterObject.transform.parent = myTransform;
                model = characterObject.transform.GetChild(0).animation;
                yayVoiceSamples = Resources.LoadAll("Octo/Win", typeof(AudioClip));
                oofVoiceSamples = Resources.LoadAll("Octo/Hurt", typeof(AudioClip));
                grumbleVoiceSamples = Resources.LoadAll("Octo/Lose", typeof(AudioClip));
                wooVoiceSamples = Resources.LoadAll("Octo/Jump", typeof(AudioClip));
                fallingVoiceSamples = Resources.LoadAll("Octo/Falling", typeof(AudioClip));
                imbalancedVoiceSamples = Resources.LoadAll("Octo/Imbalanced", typeof(AudioClip));
            }
            else
            {
                if (character == 2)
                {
                    UnityEngine.Object.Destroy((model.transform.parent.gameObject));
                    GameObject characterObject = (GameObject)UnityEngine.Object.Instantiate(olofPrefab, myTransform.position, myTransform.rotation);
                    characterObject.transform.parent = myTransform;
                    model = characterObject.transform.GetChild(0).animation;
                    yayVoiceSamples = Resources.LoadAll("Bison/Win", typeof(AudioClip));
                    oofVoiceSamples = Resources.LoadAll("Bison/Hurt", typeof(AudioClip));
                    grumbleVoiceSamples = Resources.LoadAll("Bison/Lose", typeof(AudioClip));
                    wooVoiceSamples = Resources.LoadAll("Bison/Jump", typeof(AudioClip));
                    fallingVoiceSamples = Resources.LoadAll("Bison/Falling", typeof(AudioClip));
                    imbalancedVoiceSamples = Resources.LoadAll("Bison/Imbalanced", typeof(AudioClip));
                }
                else
                {
                    if (character == 3)
                    {
                        UnityEngine.Object.Destroy((model.transform.parent.gameObject));
                        GameObject characterObject = (GameObject)UnityEngine.Object.Instantiate(gertiePRefab, myTransform.position, myTransform.rotation);
                        characterObject.transform.parent = myTransform;
                        model = characterObject.transform.GetChild(0).animation;
                        yayVoiceSamples = Resources.LoadAll("Alien/Win", typeof(AudioClip));
                        oofVoiceSamples = Resources.LoadAll("Alien/Hurt", typeof(AudioClip));
                        grumbleVoiceSamples = Resources.LoadAll("Alien/Lose", typeof(AudioClip));
                        wooVoiceSamples = Resources.LoadAll("Alien/Jump", typeof(AudioClip));
                        fallingVoiceSamples = Resources.LoadAll("Alien/Falling", typeof(AudioClip));
                        imbalancedVoiceSamples = Resources.LoadAll("Alien/Imbalanced", typeof(AudioClip));
                    }
                }
            }
        }
        // Sends an analytics event naming the selected character index.
        Lumos.Event((RuntimeServices.op_Addition("Character Selected: ", character)));
        arniePrefab = null;
        olofPrefab = null;
        gertiePRefab = null;
        // Rolling sound stays silent until the first grounded Update sets it from speed.
        rollerSound.volume = 0;
        // The start pose is treated as a one-shot, so locomotion animations wait for it to finish.
        model.Play("StartPoseTransition_Anim", PlayMode.StopAll);
        lastAnimationTime = Time.time;
        lastAnimationLength = model["StartPoseTransition_Anim"].length;
    }
    public virtual void Update()
    {
        // Paused (timeScale 0) and dead players skip all per-frame logic.
        if (isDead)
        {
            return;
        }
        if (Time.timeScale == 0)
        {
            return;
        }
        // A kinematic body is skipped unless it is swinging. Finish makes the body kinematic,
        // which stops this method after the race, while Swing keeps it running.
        if (myRigidbody.isKinematic && !isSwinging)
        {
            return;
        }
        isGrounded = wheel1.isGrounded;
        if (isGrounded)
        {
            // Refreshes groundHit only while grounded. When airborne it keeps the last contact,
            // which the landing check and Jump then read.
            wheel1.GetGroundHit(out groundHit);
            canHoldJump = true;
            // Sound scales with speed. For example, groundSpeed 5 with speedCap 10 gives volume
            // 0.4 and pitch 0.9; at or above the cap the volume is 0.8 and the pitch 1.0.
            rollerSound.volume = Mathf.Clamp((0.8f * (groundSpeed / speedCap)), 0, 1);
            rollerSound.pitch = Mathf.Clamp(((0.2f * (groundSpeed / speedCap)) + 0.8f), 0.8f, 1.2f);
            wheelSpinSound.volume = rollerSound.volume;
            wheelSpinSound.pitch = rollerSound.pitch;
            // The wheel-spin sound stops on the ground and restarts on the takeoff edge below.
            wheelSpinSound.Stop();
        }
        else
        {
            // Only airborne frames are checked for passing through terrain.
            CheckTerrainPenetration();
            rollerSound.volume = 0;
            railGrindSound.volume = 0;
        }
        // Landing edge: this is the first grounded frame after being airborne.
        if (isGrounded && !lastIsGrounded && !RuntimeServices.EqualityOperator(groundHit, null))
        {
            // A flip landing on ground not tagged NoSkate is graded by tilt. For example, 5° is
            // perfect, 30° is good, and 85° is bad with the default angles.
            if (didAFlip && !groundHit.collider.CompareTag("NoSkate"))
            {
                if (Vector3.Angle(groundHit.normal, myTransform.up) < perfectAngle)
                {
                    PerfectLanding(true);
                    goodLandingCombo++;
                    perfectLandingCombo++;
                    StartCoroutine(ReportLandingAchievements());
                }
                else
                {
                    if (Vector3.Angle(groundHit.normal, myTransform.up) < goodAngle)
                    {
                        GoodLanding(true);
                        goodLandingCombo++;
                        StartCoroutine(ReportLandingAchievements());
                        perfectLandingCombo = 0;
                    }
                    else
                    {
                        BadLand();
                        goodLandingCombo = 0;
                        perfectLandingCombo = 0;
                    }
                }
            }
            else
            {
                // A landing without a flip only plays an animation and leaves the combo counters
                // alone. The 0.1 s check skips the landing animation for the initial touchdown
                // after level load.
                if (Vector3.Angle(groundHit.normal, myTransform.up) < goodAngle)
                {
                    if (Time.timeSinceLevelLoad > 0.1f)
                    {
                        GoodLanding(false);
                    }
                }
                else
                {
                    BadLand();
                }
            }
        }
        if (!isGrounded && lastIsGrounded)
        {
            wheelSpinSound.Play();
        }
        lastIsGrounded = isGrounded;
        // Grounded upkeep: reset fall state, lower the centre of mass for stability, and drive the
        // wheels.
        if (isGrounded && !RuntimeServices.EqualityOperator(groundHit, null))
        {
            didTransitionDown = false;
            fallenOver = false;
            tapCount = 0;
            centerOfMass.localPosition = new Vector3(0, -1, 0);
            myRigidbody.centerOfMass = centerOfMass.localPosition;
            // The double jump refreshes only on surfaces with an upward-facing normal. Exactly
            // sideways normals and ceilings do not refresh it.
            if (groundHit.normal != Vector3.left && groundHit.normal != Vector3.right)
            {
                if (groundHit.normal.y > 0)
                {
                    canDoubleJump = true;
                }
            }
            myRigidbody.drag = groundDrag;
            // Eases the up vector toward the ground normal at a rate of 8 per second. The Euler
            // reset then keeps only the z rotation, so the player stays in the x–y plane.
            myTransform.up = Vector3.Lerp(myTransform.up, groundHit.normal, Time.deltaTime * 8);
            myTransform.eulerAngles = new Vector3(0, 0, myTransform.eulerAngles.z);
            // Motor torque applies only below speedCap, before the race ends, and off NoSkate
            // surfaces. Otherwise the wheels coast.
            if (groundSpeed < speedCap && !raceOver && !groundHit.collider.CompareTag("NoSkate"))
            {
                wheel1.motorTorque = forwardForce;
                wheel2.motorTorque = forwardForce;
            }
            else
            {
                wheel1.motorTorque = 0;
                wheel2.motorTorque = 0;
            }
        }
        else
        {
            // Airborne: the centre of mass moves to the origin and drag drops to 0.1, so spins and
            // arcs are freer than on the ground.
            centerOfMass.localPosition = new Vector3(0, 0, 0);
            myRigidbody.centerOfMass = centerOfMass.localPosition;
            myRigidbody.drag = 0.1f;
            grindParticles.enableEmission = false;
            if (UnityEngine.Input.anyKeyDown)
            {
                if (fallenOver)
                {
                    tapCount++;
                }
            }
        }
        if (isGrounded && !myRigidbody.isKinematic)
        {
            // Cancels any spin the input added while the wheels are on the ground.
            myRigidbody.angularVelocity = Vector3.zero;
        }
        // After Finish, input and animation choice stop; the code above still handles grounding
        // and physics.
        if (raceOver)
        {
            return;
        }
        // In jump-rotate mode with no key held, the player eases toward the terrain normal up to
        // 20 units below and uses heavy angular drag, so it lines up for landing without player
        // input.
        if (jumpRotate)
        {
            if (!isGrounded && !UnityEngine.Input.anyKey)
            {
                RaycastHit hit;
                if (Physics.Raycast(myTransform.position, -myTransform.up, out hit, 20, terrainLayer.value))
                {
                    if (hit.normal.y > 0)
                    {
                        myTransform.up = Vector3.Lerp(myTransform.up, hit.normal, Time.deltaTime * 3);
                    }
                }
                myRigidbody.angularDrag = 5;
            }
            else
            {
                myRigidbody.angularDrag = 1;
            }
        }
        GetInput();
        if (!isSwinging)
        {
            if (isGrounded)
            {
                // On ground tagged GrindRail, the grind animation, particles and sound replace
                // rolling. The grind animation does not interrupt an ongoing ground jump
                // animation.
                if (groundHit.collider.CompareTag("GrindRail"))
                {
                    if (!model.IsPlaying("JumpUp_Anim"))
                    {
                        model.Play("RailGrind_Anim");
                    }
                    ghostRecorder.AddAnimation("RailGrind_Anim");
                    grindParticles.enableEmission = true;
                    rollerSound.volume = 0;
                    railGrindSound.volume = Mathf.Clamp((0.8f * (groundSpeed / speedCap)), 0, 1);
                }
                else
                {
                    grindParticles.enableEmission = false;
                    railGrindSound.volume = 0;
                    // Negated check: continues only after the current one-shot animation has
                    // finished.
                    if (!(Time.time - lastAnimationTime <= lastAnimationLength))
                    {
                        // A normal with x below -0.2 means the slope rises toward +x. Below
                        // speedCap + 0.5 the player uses the slow uphill animation. The other
                        // branches use speedCap - 0.5, so for example at speedCap 10 the player
                        // goes slow uphill below 10.5 but only below 9.5 on flat or downhill
                        // ground.
                        if (groundHit.normal.x < -0.2f)
                        {
                            if (groundSpeed < speedCap + 0.5f)
                            {
                                model.CrossFade("SkateUpSlow_Anim");
                                ghostRecorder.AddAnimation("SkateUpSlow_Anim");
                            }
                            else
                            {
                                model.Play("SkateStraight_Anim");
                                ghostRecorder.AddAnimation("SkateStraight_Anim");
                            }
                        }
                        else
                        {
                            if (groundHit.normal.x > 0.2f)
                            {
                                if (groundSpeed < speedCap - 0.5f)
                                {
                                    model.CrossFade("SlowSkateStraight_Anim");
                                    ghostRecorder.AddAnimation("SlowSkateStraight_Anim");
                                }
                                else
                                {
                                    model.CrossFade("SkateDown_Anim");
                                    ghostRecorder.AddAnimation("SkateDown_Anim");
                                }
                            }
                            else
                            {
                                if (groundSpeed < speedCap - 0.5f)
                                {
                                    model.CrossFade("SlowSkateStraight_Anim");
                                    ghostRecorder.AddAnimation("SlowSkateStraight_Anim");
                                }
                                else
                                {
                                    model.Play("SkateStraight_Anim");
                                    ghostRecorder.AddAnimation("SkateStraight_Anim");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (!(Time.time - lastAnimationTime <= lastAnimationLength))
                {
                    // Rising uses the up loop. Falling first plays JumpDownTransition as a
                    // one-shot, then switches to the down loop once it has finished.
                    if (myRigidbody.velocity.y > 0)
                    {
                        model.CrossFade("JumpUpLoop_Anim");
                        ghostRecorder.AddAnimation("JumpUpLoop_Anim");
                    }
                    else
                    {
                        if (didTransitionDown)
                        {
                            model.CrossFade("JumpDownLoop_Anim");
                            ghostRecorder.AddAnimation("JumpDownLoop_Anim");
                        }
                        else
                        {
                            didTransitionDown = true;
                            model.Play("JumpDownTransition_Anim", PlayMode.StopAll);
                            ghostRecorder.AddAnimation("JumpDownTransition_Anim");
                            lastAnimationTime = Time.time;
                            lastAnimationLength = model["JumpDownTransition_Anim"].length;
                        }
                    }
                }
            }
        }
    }
    public virtual void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }
        if (Time.timeScale == 0)
        {
            return;
        }
        if (myRigidbody.isKinematic)
        {
            return;
        }
        // Wakes a sleeping body so forces and grounding keep updating when the player is almost
        // still.
        if (myRigidbody.IsSleeping())
        {
            myRigidbody.WakeUp();
        }
        groundSpeed = myRigidbody.velocity.magnitude;
        if (groundSpeed > 30)
        {
            speedLines.enableEmission = true;
        }
        else
        {
            speedLines.enableEmission = false;
        }
        // Wind fades in between speeds 25 and 45. For example, 35 gives volume 0.5.
        windSound.volume = Mathf.Clamp01((groundSpeed - 25) / 20);
        if (!isGrounded)
        {
            // Only counts at normal time scale, so slow-motion or sped-up stretches add no air
            // time or spin.
            if (Time.timeScale == 1)
            {
                airTime += Time.deltaTime;
                // Sums raw angular velocity samples without scaling by time. For example, at 50
                // steps per second a steady z rate of 6 reaches 180 after 30 steps and counts one
                // flip.
                totalSpinAngle += myRigidbody.angularVelocity.z;
                if (totalSpinAngle > flipThreshold || totalSpinAngle < -flipThreshold)
                {
                    didAFlip = true;
                    totalSpinAngle = 0;
                    flipThreshold = 360;
                    flips++;
                }
            }
        }
        else
        {
            airTime = 0;
            totalSpinAngle = 0;
            flips = 0;
            flipThreshold = 200;
            didAFlip = false;
        }
        if (isGrounded && (bool)groundHit.collider)
        {
            if (groundHit.collider.CompareTag("Loop"))
            {
                // On Loop surfaces, cancels gravity and pushes along the player's right so it can
                // follow the loop. On all ground, a small force along -up presses the wheels down.
                myRigidbody.AddForce((myRigidbody.mass * (-Physics.gravity)) + (myTransform.right * 120));
            }
            myRigidbody.AddForce((-myTransform.up * 200) * Time.deltaTime);
        }
        // Uses continuous collision while airborne and upright, where fast movement could pass
        // through thin colliders. Otherwise uses the cheaper discrete mode.
        if (!fallenOver && !isGrounded)
        {
            myRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }
        else
        {
            myRigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        }
    }
    public virtual void GetInput()
    {
        // A fallen player gets no control until OnCollisionStay or leaving the ground clears
        // fallenOver.
        if (fallenOver)
        {
            return;
        }
        // Desktop and editor: the Horizontal axis applies z torque, and a positive axis value
        // spins toward -z. Angular drag is 1 while steering and 5 otherwise, which damps leftover
        // spin.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor)
        {
            myRigidbody.AddTorque(-Vector3.forward * spinTorque * Time.deltaTime * UnityEngine.Input.GetAxis("Horizontal"));
            if (UnityEngine.Input.GetAxis("Horizontal") != 0 || UnityEngine.Input.GetAxis("JoyHorizontal") != 0)
            {
                myRigidbody.angularDrag = 1;
            }
            else
            {
                myRigidbody.angularDrag = 5;
            }
            // Press starts Jump. Holding calls HoldJump every frame. Release or no hold clears
            // holdingJump, which ends the float.
            if (UnityEngine.Input.GetButtonDown("Jump") || UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton0))
            {
                Jump();
            }
            if (UnityEngine.Input.GetButton("Jump") || UnityEngine.Input.GetKey(KeyCode.JoystickButton0))
            {
                HoldJump();
            }
            else
            {
                holdingJump = false;
            }
            if (UnityEngine.Input.GetButtonUp("Jump") || UnityEngine.Input.GetKeyUp(KeyCode.JoystickButton0))
            {
                holdingJump = false;
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.UpArrow) || UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton2))
            {
                gc.OnBoostBtn();
            }
            // The same key opens the shield in endless mode and teleports otherwise.
            if (UnityEngine.Input.GetKeyDown(KeyCode.DownArrow) || UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton3))
            {
                if (gc.isEndlessMode)
                {
                    gc.OnShieldBtn();
                }
                else
                {
                    gc.OnTeleportBtn();
                }
            }
        }
        else
        {
            // TV builds take jump and ability input from controller buttons, then still run the
            // touch handling below.
            if (isTv)
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    Jump();
                }
                if (UnityEngine.Input.GetKey(KeyCode.JoystickButton0))
                {
                    HoldJump();
                }
                else
                {
                    holdingJump = false;
                }
                if (UnityEngine.Input.GetKeyUp(KeyCode.JoystickButton0))
                {
                    holdingJump = false;
                }
                if (UnityEngine.Input.GetKeyDown(KeyCode.UpArrow) || UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton2))
                {
                    gc.OnBoostBtn();
                }
                if (UnityEngine.Input.GetKeyDown(KeyCode.DownArrow) || UnityEngine.Input.GetKeyDown(KeyCode.JoystickButton3))
                {
                    if (gc.isEndlessMode)
                    {
                        gc.OnShieldBtn();
                    }
                    else
                    {
                        gc.OnTeleportBtn();
                    }
                }
            }
            // Cleared every frame, so spinning lasts only while a touch stays in a spin zone.
            spinLeft = false;
            spinRight = false;
            int i = 0;
            Touch[] touchArr = Input.touches;
            int l = touchArr.Length;
            for (; i < l; i++)
            {
                Touch touch = touchArr[i];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    continue;
                }
                // Touches in the top quarter of the screen are ignored.
                if (touch.position.y > Screen.height * 0.75f)
                {
                    continue;
                }
                // Spin zones (off in jump-rotate mode): the left 14% of the screen spins left, and
                // from there up to half the width spins right. Touches between 50% and 80% of the
                // width do nothing.
                if (!jumpRotate)
                {
                    if (touch.position.x < Screen.width * 0.14f)
                    {
                        spinLeft = true;
                    }
                    else
                    {
                        if (touch.position.x < Screen.width / 2)
                        {
                            spinRight = true;
                        }
                    }
                }
                // The right 20% of the screen is the jump zone: a new touch jumps, and a
                // continuing touch holds the jump.
                if (touch.position.x > Screen.width * 0.8f)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        Jump();
                    }
                    else
                    {
                        HoldJump();
                    }
                }
            }
            if (!jumpRotate)
            {
                if (spinLeft)
                {
                    myRigidbody.AddTorque(Vector3.forward * spinTorque * Time.deltaTime);
                    myRigidbody.angularDrag = 1;
                }
                else
                {
                    if (spinRight)
                    {
                        myRigidbody.AddTorque(-Vector3.forward * spinTorque * Time.deltaTime);
                        myRigidbody.angularDrag = 1;
                    }
                    else
                    {
                        myRigidbody.angularDrag = 5;
                    }
                }
            }
        }
    }
    public virtual void Jump()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        // Picks the hold-spin direction from the current tilt. For example, z of 20° gives left
        // (+z torque), while z of 0° or 200° gives right.
        if (jumpRotate && isGrounded)
        {
            if (myTransform.eulerAngles.z > 0)
            {
                if (myTransform.eulerAngles.z < 180)
                {
                    jumpRotateRight = false;
                }
                else
                {
                    jumpRotateRight = true;
                }
            }
            else
            {
                jumpRotateRight = true;
            }
        }
        // Releasing from a swing: the player leaves the parent's rigidbody with its velocity plus
        // jumpSpeed upward and 5 to the right. This needs a parent with a rigidbody.
        if (isSwinging)
        {
            isSwinging = false;
            myRigidbody.isKinematic = false;
            myRigidbody.velocity = myTransform.parent.rigidbody.velocity + (Vector3.up * jumpSpeed) + (Vector3.right * 5);
            myTransform.parent = null;
            StartCoroutine(PlayDoubleJumpAnim());
            audio.PlayOneShot(jumpSound);
        }
        else
        {
            // Ground jump along the surface normal. The 0.3 nudge lifts the wheel off the surface
            // so the next frame no longer reads it as grounded.
            if (isGrounded && !RuntimeServices.EqualityOperator(groundHit, null))
            {
                jumpTime = Time.time;
                holdingJump = true;
                myRigidbody.velocity = myRigidbody.velocity + (groundHit.normal * jumpSpeed);
                myTransform.position = myTransform.position + (groundHit.normal * 0.3f);
                PlayGroundJumpAnim();
                audio.PlayOneShot(jumpSound);
            }
            else
            {
                // Air jump, once until refreshed. A falling player gets exactly jumpSpeed upward,
                // while a rising one adds it. For example, with jumpSpeed 10, vy -4 becomes 10 and
                // vy 3 becomes 13.
                if (canDoubleJump)
                {
                    canDoubleJump = false;
                    Vector3 velocity = myRigidbody.velocity;
                    if (myRigidbody.velocity.y < 0)
                    {
                        velocity.y = jumpSpeed;
                    }
                    else
                    {
                        velocity.y = myRigidbody.velocity.y + jumpSpeed;
                    }
                    myRigidbody.velocity = velocity;
                    jumpTime = Time.time;
                    holdingJump = true;
                    StartCoroutine(PlayDoubleJumpAnim());
                    audio.PlayOneShot(jumpSound);
                    // Plays a jump voice line on roughly 90% of double jumps, subject to the voice
                    // cooldown.
                    if (UnityEngine.Random.value > 0.1f)
                    {
                        VoiceOver(VoiceSample.Jump, false);
                    }
                }
            }
        }
    }
    public virtual void PlayGroundJumpAnim()
    {
        // StopAll plus the lock window keeps Update from replacing the jump animation until it
        // ends.
        model.Play("JumpUp_Anim", PlayMode.StopAll);
        ghostRecorder.AddAnimation("JumpUp_Anim");
        lastAnimationTime = Time.time;
        lastAnimationLength = model["JumpUp_Anim"].length;
    }
    public virtual IEnumerator PlayDoubleJumpAnim()
    {
        // The down transition is queued after the up animation, and the lock covers both lengths.
        // The recorder gets the second name after the first animation's length, matching when it
        // starts.
        model.Play("DoubleJumpUp_Anim", PlayMode.StopAll);
        model.PlayQueued("DoubleJumpDownTransition_Anim", QueueMode.CompleteOthers);
        lastAnimationTime = Time.time;
        lastAnimationLength = model["DoubleJumpUp_Anim"].length + model["DoubleJumpDownTransition_Anim"].length;
        doubleJumpSparks.Emit(20);
        ghostRecorder.AddAnimation("DoubleJumpUp_Anim");
        yield return new WaitForSeconds(model["DoubleJumpUp_Anim"].length);
        ghostRecorder.AddAnimation("DoubleJumpDownTransition_Anim");
    }
    public virtual void HoldJump()
    {
        // In jump-rotate mode, holding spins at 2.5× torque in the direction Jump chose, starting
        // 0.2 s after the jump.
        if (jumpRotate)
        {
            if (Time.time - jumpTime > 0.2f)
            {
                if (jumpRotateRight)
                {
                    myRigidbody.AddTorque(Vector3.forward * -spinTorque * 2.5f * Time.deltaTime);
                }
                else
                {
                    myRigidbody.AddTorque(Vector3.forward * spinTorque * 2.5f * Time.deltaTime);
                }
            }
        }
        if (!canHoldJump)
        {
            return;
        }
        // For 0.55 s after a jump while held, adds an upward force of mass·|g|·dt·35. For example,
        // mass 1, g 9.81 and dt 0.02 give about 6.9 per call. It runs once per Update, so the
        // total depends on frame rate.
        if (holdingJump && Time.time - jumpTime < 0.55f)
        {
            myRigidbody.AddForce(-myRigidbody.mass * Physics.gravity * Time.deltaTime * 35);
        }
    }
    public virtual void ReleaseJump()
    {
        holdingJump = false;
    }
    public virtual void OnSpinLeftBtn()
    {
        spinLeft = true;
    }
    public virtual void OnSpinRightBtn()
    {
        spinRight = true;
    }
    /// <summary>
    /// Plays the landing animation. For stunt landings, it also sends a score of flips × airTime ×
    /// 30 (at least 1) and starts a 100-force, 0.5 s boost. For example, 1 flip with 1.5 s of air
    /// time scores 45.
    /// </summary>
    public virtual void GoodLanding(bool stundLand)
    {
        if (raceOver)
        {
            return;
        }
        model.Play("GoodLand_Anim", PlayMode.StopAll);
        ghostRecorder.AddAnimation("GoodLand_Anim");
        lastAnimationTime = Time.time;
        lastAnimationLength = model["GoodLand_Anim"].length;
        if (stundLand)
        {
            gameController.SendMessage("AddStuntScore", (int)Mathf.Clamp(flips * airTime * 30, 1, Mathf.Infinity));
            audio.PlayOneShot(speedBoost);
            // Started by name so that Cannon's StopCoroutine("SpeedBoost") can cancel it.
            StartCoroutine("SpeedBoost", new float[]{
                100,
                0.5f
            });
            gameController.SendMessage("GoodLanding");
        }
    }
    public virtual void PerfectLanding(bool stundLand)
    {
        if (raceOver)
        {
            return;
        }
        model.Play("GoodLand_Anim", PlayMode.StopAll);
        ghostRecorder.AddAnimation("GoodLand_Anim");
        lastAnimationTime = Time.time;
        lastAnimationLength = model["GoodLand_Anim"].length;
        if (stundLand)
        {
            // Perfect stunt score uses a factor of 100 with no floor. For example, 2 flips with
            // 1.2 s of air time score 240. The boost is 120 force for 1 s.
            gameController.SendMessage("AddStuntScore", (int)((flips * airTime) * 100));
            audio.PlayOneShot(speedBoost);
            StartCoroutine("SpeedBoost", new float[]{
                120f,
                1f
            });
            gameController.SendMessage("PerfectLanding");
        }
    }
    /// <summary>
    /// A bad landing plays its animation and a low-priority voice line, which the voice cooldown
    /// can suppress.
    /// </summary>
    public virtual void BadLand()
    {
        if (raceOver)
        {
            return;
        }
        model.Play("BadLand_Anim", PlayMode.StopAll);
        ghostRecorder.AddAnimation("BadLand_Anim");
        lastAnimationTime = Time.time;
        lastAnimationLength = model["BadLand_Anim"].length;
        VoiceOver(VoiceSample.Imbalanced, false);
    }
    /// <summary>
    /// Strongest boost: 200 force for 2 s, started by name so Cannon can cancel it.
    /// </summary>
    public virtual void Boost()
    {
        audio.PlayOneShot(speedBoost);
        StartCoroutine("SpeedBoost", new float[]{
            200f,
            2f
        });
    }
    /// <summary>
    /// Moves only in x and y and keeps the player's z.
    /// </summary>
    public virtual void TeleportTo(Vector3 pos)
    {
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }
    /// <summary>
    /// forceTime[0] is the force per step along the player's right and forceTime[1] the duration in
    /// seconds. An initial velocity kick of 2 comes first. The particle colour's green channel is
    /// force/120, so 120 gives yellow and 100 gives about 0.83.
    /// </summary>
    public virtual IEnumerator SpeedBoost(float[] forceTime)
    {
        myRigidbody.velocity = myRigidbody.velocity + (myTransform.right * 2);
        speedBoostParticles.enableEmission = true;
        speedBoostParticles.startColor = Color.red;
        Color boostColor = speedBoostParticles.startColor;
        boostColor.g = forceTime[0] / 120.0f;
        speedBoostParticles.startColor = boostColor;
        float startTime = Time.time;
        // Waits roughly one frame between pushes. Particle speed falls linearly from 30 to 0 over
        // the duration.
        while (Time.time - startTime < forceTime[1])
        {
            yield return new WaitForSeconds(Time.deltaTime);
            myRigidbody.AddForce(forceTime[0] * myTransform.right);
            speedBoostParticles.startSpeed = 30 - (((Time.time - startTime) / forceTime[1]) * 30);
        }
        speedBoostParticles.enableEmission = false;
    }
    public virtual IEnumerator Finish()
    {
        // Only the first call runs. Later calls end immediately.
        if (raceOver)
        {
            yield break;
        }
        raceOver = true;
        wheel1.motorTorque = 0;
        wheel2.motorTorque = 0;
        // Drops upward velocity and spin, then for 1.5 s eases x velocity toward zero at rate 5
        // per second and turns the player upright.
        if (myRigidbody.velocity.y > 0)
        {
            Vector3 stoppedVelocity = myRigidbody.velocity;
            stoppedVelocity.y = 0;
            myRigidbody.velocity = stoppedVelocity;
        }
        myRigidbody.angularVelocity = Vector3.zero;
        float startTime = Time.time;
        while (Time.time - startTime < 1.5f)
        {
            yield return null;
            Vector3 slowedVelocity = myRigidbody.velocity;
            slowedVelocity.x = Mathf.Lerp(myRigidbody.velocity.x, 0, Time.deltaTime * 5);
            myRigidbody.velocity = slowedVelocity;
            myTransform.up = Vector3.Lerp(myTransform.up, Vector3.up, Time.deltaTime * 2);
        }
        // Making the body kinematic stops Update and FixedUpdate. The model is detached and turned
        // 180° about y for the result animation.
        myRigidbody.isKinematic = true;
        model.transform.parent = null;
        model.transform.eulerAngles = new Vector3(0, 180, 0);
        // Positions below 4 pick a win animation with chances of 30%, 30% and 40%. Others play the
        // lose animation.
        if (racePosition < 4)
        {
            float rnd = UnityEngine.Random.value;
            if (rnd < 0.3f)
            {
                model.Play("Win_Anim", PlayMode.StopAll);
            }
            else
            {
                if (rnd < 0.6f)
                {
                    model.Play("Win2_Anim", PlayMode.StopAll);
                }
                else
                {
                    model.Play("Win3_Anim", PlayMode.StopAll);
                }
            }
        }
        else
        {
            model.Play("Lose_Anim", PlayMode.StopAll);
        }
    }
    public virtual IEnumerator Cannon()
    {
        // Cancels a running named speed boost and blocks double and hold jumps for the cannon
        // flight.
        StopCoroutine("SpeedBoost");
        speedBoostParticles.enableEmission = false;
        canDoubleJump = false;
        canHoldJump = false;
        model.Stop();
        model.Play("Cannon_Anim", PlayMode.StopAll);
        ghostRecorder.AddAnimation("Cannon_Anim");
        lastAnimationTime = Time.time;
        lastAnimationLength = model["Cannon_Anim"].length;
        myRigidbody.angularVelocity = Vector3.zero;
        // Sets the flags again after one frame, since a grounded Update in between would have
        // turned canHoldJump back on.
        yield return null;
        canDoubleJump = false;
        canHoldJump = false;
    }
    /// <summary>
    /// Flagging isSwinging keeps Update running while the body is kinematic. Jump later releases
    /// the swing. The first swing also opens its tutorial once and saves that it was shown.
    /// </summary>
    public virtual void Swing()
    {
        isSwinging = true;
        canDoubleJump = true;
        model.Stop();
        model.Play("ZipWire_Anim");
        ghostRecorder.AddAnimation("ZipWire_Anim");
        if (isFirstSwing)
        {
            isFirstSwing = false;
            PlayerPrefs.SetInt("FirstSwing", 0);
            gameController.SendMessage("GoToInsructions", RollerRally.TutorialType.Swing);
        }
    }
    public virtual void RacePosition(int i)
    {
        racePosition = i;
    }
    /// <summary>
    /// Casts a line from where the player was one fixed step ago to where it is now. A terrain hit
    /// means it passed through the surface.
    /// </summary>
    public virtual void CheckTerrainPenetration()
    {
        if (fallenOver)
        {
            return;
        }
        RaycastHit hit = new RaycastHit();
        Debug.DrawLine((myTransform.position - (myRigidbody.velocity * Time.fixedDeltaTime)), (myTransform.position));
        if (Physics.Linecast((myTransform.position - (myRigidbody.velocity * Time.fixedDeltaTime)), (myTransform.position), out hit, terrainLayer.value))
        {
            if (UnityEngine.Application.isEditor)
            {
                Debug.DrawLine((myTransform.position - (myRigidbody.velocity * Time.fixedDeltaTime)), (hit.point));
                // Pauses the editor at the moment of clipping.
                Debug.Break();
            }
            // Moves back by two steps of velocity plus one unit along the surface normal, then
            // stops all motion.
            myTransform.position = myTransform.position - (myRigidbody.velocity * Time.fixedDeltaTime * 2) + hit.normal;
            myRigidbody.velocity = Vector3.zero;
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                Debug.LogError((RuntimeServices.op_Addition((RuntimeServices.op_Addition((RuntimeServices.op_Addition("Error: Clipping (", transform.position)), ") ")), Application.loadedLevelName)));
                Lumos.Event((RuntimeServices.op_Addition((RuntimeServices.op_Addition((RuntimeServices.op_Addition("Error: Clipping (", transform.position)), ") ")), Application.loadedLevelName)));
            }
        }
    }
    /// <summary>
    /// Dead players only show dust and gravel sound scaled by speed. For example, speed 10 gives
    /// volume 0.5, and the volume stays between 0.1 and 1.
    /// </summary>
    public virtual void OnCollisionStay()
    {
        if (isDead)
        {
            dustParticles.enableEmission = true;
            gravelSound.volume = Mathf.Clamp(groundSpeed * 0.05f, 0.1f, 1);
            return;
        }
        // After the race, a body touching something while airborne is lifted 0.5 and set upright.
        if (raceOver && !isGrounded)
        {
            myTransform.position = myTransform.position + Vector3.up * 0.5f;
            myTransform.rotation = Quaternion.identity;
        }
        if (!isGrounded)
        {
            // Touching something while airborne with nothing within 1 unit along its own down
            // means the player is on its side or back. If world-down finds ground within 1 unit,
            // the player counts as fallen over.
            if (!Physics.Raycast(myTransform.position, -myTransform.up, 1))
            {
                dustParticles.enableEmission = true;
                gravelSound.volume = Mathf.Clamp((groundSpeed * 0.05f), 0.1f, 1);
                if (Physics.Raycast(myTransform.position, Vector3.down, 1))
                {
                    // Plays the hurt voice only on the frame the fall starts, about 90% of the
                    // time.
                    if (!fallenOver)
                    {
                        if (UnityEngine.Random.value > 0.1f)
                        {
                            VoiceOver(VoiceSample.Hurt, false);
                        }
                    }
                    fallenOver = true;
                    canDoubleJump = false;
                    if (isFirstBadLanding)
                    {
                        isFirstBadLanding = false;
                        PlayerPrefs.SetInt("FirstBadLanding", 0);
                        gameController.SendMessage("GoToInsructions", RollerRally.TutorialType.GetUp);
                    }
                }
                model.Play("JumpUpLoop_Anim", PlayMode.StopAll);
            }
        }
        else
        {
            dustParticles.enableEmission = false;
            gravelSound.volume = 0;
            fallenOver = false;
        }
        // Recovery when stalled (airborne contact below speed 0.2) or after more than 3 taps. The
        // player is lifted 0.5, aligned to terrain up to 10 below, and lastIsGrounded is set true
        // so the next touchdown is not graded as a landing.
        if (groundSpeed < 0.2f && !isGrounded || tapCount > 3)
        {
            myTransform.position = myTransform.position + Vector3.up * 0.5f;
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(myTransform.position, Vector3.down, out hit, 10, terrainLayer))
            {
                myTransform.up = hit.normal;
            }
            else
            {
                myTransform.rotation = Quaternion.identity;
            }
            lastIsGrounded = true;
            fallenOver = false;
            // Tap recovery also pushes a slow player (below 5) forward by 5 and gives a 150-force,
            // 0.3 s boost.
            if (tapCount > 3)
            {
                if (groundSpeed < 5)
                {
                    myRigidbody.velocity = myRigidbody.velocity + (myTransform.right * 5);
                }
                audio.PlayOneShot(smallBoostSound);
                // Started by reference rather than by name, so StopCoroutine("SpeedBoost") does
                // not stop this one.
                StartCoroutine(SpeedBoost(new float[]{
                    150,
                    0.3f
                }));
            }
            tapCount = 0;
        }
        // Any contact cancels flip credit, so bumping terrain mid-air turns a flip landing into a
        // plain one.
        didAFlip = false;
        totalSpinAngle = 0;
    }
    /// <summary>
    /// Leaving a contact stops dust and gravel and clears the fallen state.
    /// </summary>
    public virtual void OnCollisionExit()
    {
        dustParticles.enableEmission = false;
        gravelSound.volume = 0;
        fallenOver = false;
    }
    public virtual void OpenShield()
    {
        // Restarting by name resets the 5 s timer if the shield is already up.
        StopCoroutine("DoShield");
        StartCoroutine("DoShield");
    }
    public virtual IEnumerator DoShield()
    {
        shield.renderer.enabled = true;
        isInvincible = true;
        yield return new WaitForSeconds(5);
        shield.renderer.enabled = false;
        isInvincible = false;
    }
    /// <summary>
    /// Makes the player invincible and restores normal time scale. Nothing in this method clears
    /// the invincibility afterward.
    /// </summary>
    public virtual void Reborn()
    {
        isInvincible = true;
        transform.position = rebornPos.position;
        Time.timeScale = 1.0f;
    }
    public virtual void FallOut()
    {
        Debug.Log("FallOut");
        if (isDead)
        {
            return;
        }
        // Stops all per-frame logic, freezes rotation, and sends the player off in -z at half its
        // x speed. The falling voice interrupts any other line.
        isDead = true;
        windSound.volume = 0;
        speedLines.enableEmission = false;
        myTransform.eulerAngles = new Vector3(0, 90, 0);
        myRigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        myRigidbody.velocity = new Vector3(myRigidbody.velocity.x / 2, 1, -5);
        model.Play("JumpDownLoop_Anim", PlayMode.StopAll);
        VoiceOver(VoiceSample.Falling, true);
    }
    /// <summary>
    /// Saves each three-in-a-row landing flag at most once per session and only if it is not
    /// already stored. The good combo also counts perfect landings. The two checks run one frame
    /// apart.
    /// </summary>
    public virtual IEnumerator ReportLandingAchievements()
    {
        if (perfectLandingCombo >= 3)
        {
            if (!reported3PerfectLandings)
            {
                if (!PlayerPrefsX.GetBool("3perfectlandings", false))
                {
                    PlayerPrefsX.SetBool("3perfectlandings", true);
                }
                reported3PerfectLandings = true;
            }
        }
        yield return null;
        if (goodLandingCombo >= 3)
        {
            if (!reported3GoodLandings)
            {
                if (!PlayerPrefsX.GetBool("3goodlandings", false))
                {
                    PlayerPrefsX.SetBool("3goodlandings", true);
                }
                reported3GoodLandings = true;
            }
        }
    }
    public virtual void VoiceOver(VoiceSample vs, bool bypass)
    {
        // Low-priority calls are dropped during the cooldown. A bypass call stops this object's
        // AudioSource first, which also cuts any one-shot still playing.
        if (voiceTime > Time.time && !bypass)
        {
            return;
        }
        if (bypass)
        {
            GetComponent<AudioSource>().Stop();
        }
        AudioClip clip = null;
        switch(vs)
        {
            case VoiceSample.Win:
            {
                // Random.Range with int bounds excludes the upper bound, so any element can be
                // picked and the index stays in range.
                clip = yayVoiceSamples[UnityEngine.Random.Range(0, yayVoiceSamples.Length)] as AudioClip;
                break;
            }
            case VoiceSample.Hurt:
            {
                clip = oofVoiceSamples[UnityEngine.Random.Range(0, oofVoiceSamples.Length)] as AudioClip;
                break;
            }
            case VoiceSample.Lose:
            {
                clip = grumbleVoiceSamples[UnityEngine.Random.Range(0, grumbleVoiceSamples.Length)] as AudioClip;
                break;
            }
            case VoiceSample.Jump:
            {
                clip = wooVoiceSamples[UnityEngine.Random.Range(0, wooVoiceSamples.Length)] as AudioClip;
                break;
            }
            case VoiceSample.Falling:
            {
                clip = fallingVoiceSamples[UnityEngine.Random.Range(0, fallingVoiceSamples.Length)] as AudioClip;
                break;
            }
            case VoiceSample.Imbalanced:
            {
                clip = imbalancedVoiceSamples[UnityEngine.Random.Range(0, imbalancedVoiceSamples.Length)] as AudioClip;
                break;
            }
            default:
            {
                break;
            }
        }
        if ((bool)clip)
        {
            audio.PlayOneShot(clip);
            // Cooldown ends 1 s after the clip. For example, a 2 s clip at time 10 blocks
            // low-priority lines until 13.
            voiceTime = clip.length + Time.time + 1;
        }
    }
    public virtual void VoiceOverHighPriority(VoiceSample vs)
    {
        VoiceOver(vs, true);
    }
    public virtual void VoiceOverLowPriority(VoiceSample vs)
    {
        VoiceOver(vs, false);
    }
    /// <summary>
    /// Mutes or unmutes every player sound source together.
    /// </summary>
    public virtual void MuteSound(bool b)
    {
        audio.mute = b;
        rollerSound.mute = b;
        wheelSpinSound.mute = b;
        gravelSound.mute = b;
        railGrindSound.mute = b;
        windSound.mute = b;
    }
    public virtual void SetJumpRotate(bool b)
    {
        jumpRotate = b;
    }
    public virtual void SetCanDoubleJump(bool b)
    {
        canDoubleJump = b;
    }
    public virtual bool GetIsDead()
    {
        return isDead;
    }
}
