/*
 * Named states share one Owner through the machine that registers them. changeState runs the old
 * state's OnExit before the new state's OnEnter. stateMachineUpdate does nothing until a first
 * state has been chosen.
 */
using System.Collections.Generic;

public abstract class State<T>
{
    public StateMachine<T> StateMachine;
    protected T Owner { get { return StateMachine.Owner; } }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}

public class StateMachine<T>
{
    private Dictionary<string, State<T>> states = new Dictionary<string, State<T>>();
    private State<T> currentState;
    public T Owner { get; private set; }

    public StateMachine(T owner)
    {
        Owner = owner;
    }

    public void registerState(string name, State<T> state)
    {
        state.StateMachine = this;
        states[name] = state;
    }

    public void changeState(string name)
    {
        currentState?.OnExit();
        // An unknown name throws KeyNotFoundException here, after the old state's OnExit has
        // already run.
        currentState = states[name];
        currentState.OnEnter();
    }

    public void stateMachineUpdate()
    {
        currentState?.OnUpdate();
    }
}
