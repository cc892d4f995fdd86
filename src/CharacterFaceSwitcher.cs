/*
 * Drives a character's face from a small state machine whose four states each show one quadrant of
 * a 2x2 texture atlas on the renderer's second material. Each state shows its quadrant by setting
 * the texture scale and offset. Hurt, Die and Happy send events into the machine. The hurt and
 * happy states count down with Time.deltaTime while gameFsm.Update runs each frame, then send the
 * back-to-idle event. Awake must build and start the machine before Update or any public call uses
 * gameFsm, and ResetFSM restarts it in idle.
 */
using Common.Fsm;
using UnityEngine;
[RequireComponent(typeof(Renderer))]
public class CharacterFaceSwitcher : MonoBehaviour {
    public Renderer targetRenderer;
    private Fsm gameFsm;
    /// <summary>
    /// A scale of 0.5 on both axes shows a quarter of the texture, and each offset picks the
    /// quadrant; for example, hurt's (0.5, 0) is the right column, bottom row in UV space.
    /// </summary>
    private Vector2 MAIN_TEXTURE_SCALE = new Vector2(0.5f, 0.5f);
    private Vector2 HURT_TEXTURE_OFFSET = new Vector2(0.5f, 0f);
    private Vector2 IDLE_TEXTURE_OFFSET = new Vector2(0f, 0f);
    private Vector2 DIE_TEXTURE_OFFSET = new Vector2(0.5f, 0.5f);
    private Vector2 HAPPY_TEXTURE_OFFSET = new Vector2(0f, 0.5f);
    private const string IDLE = "Idle";
    private const string HURT = "Hurt";
    private const string DEAD = "Dead";
    private const string HAPPY = "Happy";
    private const string STATE_HURT = "State_Hurt";
    private const string STATE_DIE = "State_Die";
    private const string STATE_HAPPY = "State_Happy";
    private const string STATE_BACKTOIDLE = "State_BackToIdle";
    /// <summary>
    /// Seconds spent in the hurt state before it returns to idle.
    /// </summary>
    private float hurtDuration = 0.5f;
    private float happyDuration = 1;
    private float happyTimeInstance;
    private void Awake() {
        // Replaces any renderer assigned in the Inspector with the one on this GameObject, which
        // RequireComponent guarantees exists.
        targetRenderer = GetComponent<Renderer>();
        MakeFSM();
    }
    private void MakeFSM() {
        gameFsm = new Fsm("CharacterFaceSwitcher");
        FsmState idleState = gameFsm.AddState(IDLE);
        FsmState hurtState = gameFsm.AddState(HURT);
        FsmState deadState = gameFsm.AddState(DEAD);
        FsmState happyState = gameFsm.AddState(HAPPY);
        // The idle action only swaps the face, and its other delegates are empty.
        idleState.AddAction(new FsmDelegateAction(idleState,
         delegate(FsmState owner) {
             SetIdle();
         },
         delegate(FsmState owner) {
         },
         delegate(FsmState owner) {
         },
         null
         ));
        deadState.AddAction(new FsmDelegateAction(deadState,
         delegate(FsmState owner) {
             SetDie();
         },
         delegate(FsmState owner) {
         },
         delegate(FsmState owner) {
         },
         null
         ));
        // A local captured by the hurt delegates rather than a field, so it persists between
        // frames for as long as the action holds them.
        float hurtTimeInstance = 0;
        hurtState.AddAction(new FsmDelegateAction(hurtState,
         delegate(FsmState owner) {
             SetHurt();
             // The timer resets on every entry, so each hurt lasts the full duration.
             hurtTimeInstance = hurtDuration;
         },
         delegate(FsmState owner) {
             hurtTimeInstance -= Time.deltaTime;
             // Uses <= rather than ==, because deltaTime steps rarely land on exactly zero; 0.5 s
             // at 60 fps ends after about 30 frames.
             if (hurtTimeInstance <= 0) {
                 gameFsm.SendEvent(STATE_BACKTOIDLE);
             }
         },
         delegate(FsmState owner) {
         },
         null
         ));
        happyState.AddAction(new FsmDelegateAction(happyState,
         delegate(FsmState owner) {
             SetHappy();
             happyTimeInstance = happyDuration;
         },
         delegate(FsmState owner) {
             happyTimeInstance -= Time.deltaTime;
             if (happyTimeInstance <= 0) {
                 gameFsm.SendEvent(STATE_BACKTOIDLE);
             }
         },
         delegate(FsmState owner) {
         },
         null
         ));
        idleState.AddTransition(STATE_HAPPY, happyState);
        idleState.AddTransition(STATE_HURT, hurtState);
        // A global transition, so death is reachable from every state, while hurt and happy are
        // listed only from idle.
        gameFsm.AddGlobalTransition(STATE_DIE, deadState);
        happyState.AddTransition(STATE_BACKTOIDLE, idleState);
        hurtState.AddTransition(STATE_BACKTOIDLE, idleState);
        // ResetFSM reuses this same start call.
        gameFsm.Start(IDLE);
    }
    private void SetHurt() {
        // Requires at least two materials; Renderer.materials hands back per-renderer instances,
        // so the face change affects only this renderer.
        Material mat = targetRenderer.materials[1];
        mat.mainTextureScale = MAIN_TEXTURE_SCALE;
        mat.mainTextureOffset = HURT_TEXTURE_OFFSET;
    }
    private void SetIdle() {
        Material mat = targetRenderer.materials[1];
        mat.mainTextureScale = MAIN_TEXTURE_SCALE;
        mat.mainTextureOffset = IDLE_TEXTURE_OFFSET;
    }
    private void SetDie() {
        Material mat = targetRenderer.materials[1];
        mat.mainTextureScale = MAIN_TEXTURE_SCALE;
        mat.mainTextureOffset = DIE_TEXTURE_OFFSET;
    }
    private void SetHappy() {
        Material mat = targetRenderer.materials[1];
        mat.mainTextureScale = MAIN_TEXTURE_SCALE;
        mat.mainTextureOffset = HAPPY_TEXTURE_OFFSET;
    }
    [ContextMenu("Hurt")]
    public void Hurt() {
        // Only idle lists a transition for this event.
        gameFsm.SendEvent(STATE_HURT);
    }
    [ContextMenu("Die")]
    public void Die() {
        gameFsm.SendEvent(STATE_DIE);
    }
    [ContextMenu("Happy")]
    public void Happy() {
        gameFsm.SendEvent(STATE_HAPPY);
    }
    [ContextMenu("Reset")]
    public void ResetFSM() {
        // Restarts in idle, for example after death, since the dead state has no outgoing
        // transition of its own.
        gameFsm.Start(IDLE);
    }
    private void Update() {
        // Advancing the machine here is what runs the hurt and happy countdowns.
        gameFsm.Update();
    }
}
