/*
 * States of the active character, each reading input in OnUpdate and switching by name through
 * StateMachine.changeState. Idle and Run watch movement and actions, Dash moves along a fixed
 * direction for a short time, Stun waits, and CastAbility ticks an ability's tree. The shared
 * helpers in CharacterState fix the order in which inputs win. CastAbility clears
 * CharacterManager.CharacterStateFree while it runs, which makes CheckSwapButtons refuse until
 * OnExit sets it back.
 */
using UnityEngine;

/// <summary>
/// Controls of the active slime: axes move, left mouse attacks, E and Q cast, Left
/// Shift dashes; the on-screen buttons do the same as their keys.
/// </summary>
public abstract class CharacterState : State<Character>
{
    /// <summary>
    /// Checked in CheckActionInput and spent in CharacterDash.OnEnter.
    /// </summary>
    protected const float DashSP = 50f;

    protected Vector2 MoveInput()
    {
        return new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
    }

    /// <summary>
    /// Returns true when the input left this state.
    /// </summary>
    protected bool CheckActionInput()
    {
        UIManager ui = UIManager.Instance;
        // One action per frame, in the order attack, E, Q, dash; a swap is only looked at when
        // none of them fired.
        if (Input.GetMouseButton(0) || ui.AttButton.ButtonPressed)
        {
            StateMachine.changeState("CastAtt");
        }
        else if (Input.GetKeyDown(KeyCode.E) || ui.EButton.ButtonPressed)
        {
            StateMachine.changeState("CastE");
        }
        else if (Input.GetKeyDown(KeyCode.Q) || ui.QButton.ButtonPressed)
        {
            StateMachine.changeState("CastQ");
        }
        else if ((Input.GetKeyDown(KeyCode.LeftShift) || ui.DashButton.ButtonPressed) && SPBar.Instance.SP >= DashSP)
        {
            StateMachine.changeState("Dash");
        }
        else
        {
            return CheckSwapButtons();
        }
        return true;
    }

    /// <summary>
    /// Slot button i swaps like key i+1 in CharacterManager.
    /// </summary>
    protected bool CheckSwapButtons()
    {
        CharacterManager manager = CharacterManager.Instance;
        // No swap during a cast or while the manager's swap is cooling down.
        if (!manager.CharacterStateFree || manager.IsCoolingDown)
        {
            return false;
        }
        for (int i = 0; i < UIManager.Instance.CharacterButtons.Count; i++)
        {
            // Pressing the active character's own slot does nothing.
            if (i != manager.NowActiveCharacterIndex && UIManager.Instance.CharacterButtons[i].ButtonPressed)
            {
                manager.SwapCharacter(i);
                return true;
            }
        }
        return false;
    }

    protected void StopMoving()
    {
        // Stops by sending the agent to where it already stands.
        Owner.MovementAgent.SetDestination(Owner.transform.position);
    }
}

public class CharacterIdle : CharacterState
{
    public override void OnEnter()
    {
        StopMoving();
        CommonTool.SetOnlyTrigger(Owner.Animator, "Idle");
    }

    public override void OnUpdate()
    {
        // Actions are checked first, so an action beats starting to run.
        if (!CheckActionInput() && MoveInput().sqrMagnitude > 0)
        {
            StateMachine.changeState("Run");
        }
    }
}

public class CharacterRun : CharacterState
{
    /// <summary>
    /// The destination is refreshed every frame one unit ahead, so the agent keeps moving while
    /// input is held.
    /// </summary>
    private float step = 1f;

    public override void OnEnter()
    {
        CommonTool.SetOnlyTrigger(Owner.Animator, "Run");
    }

    public override void OnUpdate()
    {
        if (CheckActionInput())
        {
            return;
        }
        // Normalised so diagonals are no faster, and zero input stays zero.
        Vector2 direction = MoveInput().normalized;
        if (direction.sqrMagnitude == 0)
        {
            StateMachine.changeState("Idle");
            return;
        }
        // The last direction is kept on the Animator; Dash reads it back when there is no input.
        Owner.Animator.SetFloat("horizontal", direction.x);
        Owner.Animator.SetFloat("vertical", direction.y);
        Owner.MovementAgent.SetDestination(Owner.transform.position + (Vector3)(direction * step));
    }
}

public class CharacterDash : CharacterState
{
    private float dashTime = 0.2f;
    private float dashSpeed = 25f;
    private float startTime;
    private Vector2 direction;

    public override void OnEnter()
    {
        SPBar.Instance.ConsumeSP(DashSP);
        AudioManager.Instance.PlaySound(AudioManager.SoundEffects.CharacterDash);
        StopMoving();
        CommonTool.SetOnlyTrigger(Owner.Animator, "Dash");
        // Fixed on entry, so the dash ignores steering while it lasts.
        direction = MoveInput();
        // Without input the slime dashes the way it faces.
        if (direction.sqrMagnitude == 0)
        {
            direction = new Vector2(Owner.Animator.GetFloat("horizontal"), Owner.Animator.GetFloat("vertical"));
        }
        direction = direction.normalized;
        startTime = Time.time;
    }

    public override void OnUpdate()
    {
        // Swapping may cut a dash short, but other actions cannot.
        if (CheckSwapButtons())
        {
            return;
        }
        // Moves the transform directly, not through the agent: 25 units per second for 0.2 s is
        // about 5 units.
        Owner.transform.position += (Vector3)(direction * dashSpeed * Time.deltaTime);
        if (Time.time - startTime >= dashTime)
        {
            StateMachine.changeState("Idle");
        }
    }
}

public class CharacterStun : CharacterState
{
    private float stunTime = 1f;
    private float startTime;

    public override void OnEnter()
    {
        // Takes no input; it returns to Idle after 1 s of game time.
        StopMoving();
        startTime = Time.time;
    }

    public override void OnUpdate()
    {
        if (Time.time - startTime >= stunTime)
        {
            StateMachine.changeState("Idle");
        }
    }
}

/// <summary>
/// Runs one ability's tree to its end. Swapping is held off meanwhile.
/// </summary>
public class CharacterCastAbility : CharacterState
{
    private AbilityKind kind;
    private Ability ability;

    public CharacterCastAbility(AbilityKind kind)
    {
        this.kind = kind;
    }

    public override void OnEnter()
    {
        ability = Owner.AbilityManager.GetAbilityByKind(kind);
        // A missing or cooling ability goes straight back to Idle. Clearing the field leaves
        // OnExit nothing to abort.
        if (ability == null || ability.IsCoolingDown)
        {
            ability = null;
            StateMachine.changeState("Idle");
            return;
        }
        StopMoving();
        // The cooldown counts from the start of the cast.
        ability.RecordCastTime();
        CharacterManager.Instance.CharacterStateFree = false;
    }

    public override void OnUpdate()
    {
        // Success and Failure both end the cast.
        if (ability.AbilityTreeRoot.Tick() != BHTree.Node.NodeState.Running)
        {
            // Cleared before the change so that OnExit does not abort a tree that has already
            // ended.
            ability = null;
            StateMachine.changeState("Idle");
        }
    }

    public override void OnExit()
    {
        // A cast cut short (a bind, or the swap after a death) is aborted so that its next run
        // starts from the top.
        if (ability != null)
        {
            ability.AbilityTreeRoot.Abort();
            if (ability.HitBox != null)
            {
                ability.HitBox.disableHitbox();
            }
            ability = null;
        }
        // Runs on every exit, including the early one from OnEnter, so swapping is always allowed
        // again.
        CharacterManager.Instance.CharacterStateFree = true;
    }
}
