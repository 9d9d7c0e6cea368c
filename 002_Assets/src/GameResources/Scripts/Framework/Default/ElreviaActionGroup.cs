/*
 * Wraps a first-in first-out queue of actions so that they run as one action, for example as a
 * single entry on the ActionManager stack. Each Execute call steps only the head. Once the head is
 * Done it is dequeued, and the next action runs on a later call.
 */
using System.Collections.Generic;

public class ElreviaActionGroup : IElreviaAction
{
    private Queue<IElreviaAction> mQueue;

    public ElreviaActionGroup()
    {
        Queue = new Queue<IElreviaAction>();
    }

    #region Properties

    private Queue<IElreviaAction> Queue
    {
        get { return mQueue; }
        set { mQueue = value; }
    }

    #endregion Properties

    #region Methods

    public void Push(IElreviaAction r)
    {
        Queue.Enqueue(r);
    }

    /// <summary>
    /// Dequeue throws InvalidOperationException on an empty queue.
    /// </summary>
    public IElreviaAction Pop()
    {
        return Queue.Dequeue();
    }

    /// <summary>
    /// An empty group is not Ready but is Done.
    /// </summary>
    public bool Ready
    {
        get
        {
            if (Queue.Count == 0)
                return false;

            IElreviaAction action = Queue.Peek();
            return action.Ready;
        }
    }

    public bool Done
    {
        get
        {
            return Queue.Count == 0;
        }
    }

    public void Execute(IElreviaGameCore game)
    {
        if (Done)
            return;

        IElreviaAction action = Queue.Peek();
        if (action.Ready)
        {
            action.Execute(game);
        }

        if (action.Done)
        {
            Pop();
        }
    }

    #endregion Methods
}
