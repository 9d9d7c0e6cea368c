// GameEventDispatcher - Singleton event handler for the game.

using System;

public class GameEventDispatcher : IGenericEventDispatcher<TEvent>, IEventDispatcher
{
    public GameEventDispatcher() { }
    /// <summary>
    /// Static, so every GameEventDispatcher instance forwards to this one shared dispatcher, and a
    /// listener added through one instance is seen by all the others.
    /// </summary>
    private static EventDispatcher ged = new EventDispatcher();

    /// <summary>
    /// The two-argument overload registers the listener with null args.
    /// </summary>
    public void AddEventListener(System.Enum t, EventListenerCallback l)
    {
        ged.AddEventListener(t, l, null);
    }
	public void AddEventListener(System.Enum t, EventListenerCallback l, object args)
    {
        ged.AddEventListener(t, l, args);
    }

    public void RemoveEventListener(System.Enum t, EventListenerCallback l)
    {
        ged.RemoveEventListener(t, l);
    }
    public void RemoveEventListener(System.Enum t, EventListenerCallback l, object args)
    {
        ged.RemoveEventListener(t, l, args);
    }
    
    public bool DispatchEvent(TEvent evt)
    {
        // Any exception thrown while dispatching is written to the console and becomes a false
        // result instead of reaching the caller.
        try
        {
            return ged.DispatchEvent(evt);
        }
        catch(Exception e)
        {
	        System.Console.WriteLine("GameEventDispatcher.dispatchEvent() :\n" +
                                     "EVENT:\n" + evt.ToString() + "\n" +
                                     "ERROR:\n" + e.Message + "\n" +
                                     "STACKTRACE:\n" + e.StackTrace);       
        }        
        return false;
    }
    public bool DispatchEvent(TEvent evt, float delay)
    {
        try
        {
            // The delayed overload passes the delay on to the shared dispatcher and handles errors
            // in the same way.
            return ged.DispatchEvent(evt, delay);
        }
        catch(Exception e)
        {
	        System.Console.WriteLine("GameEventDispatcher.dispatchEvent() :\n" +
                                     "EVENT:\n" + evt.ToString() + "\n" +
                                     "ERROR:\n" + e.Message + "\n" +
                                     "STACKTRACE:\n" + e.StackTrace);       
        }
        
        return false;
    }
    

	public bool HasEventListener(System.Enum type)
	{
	    return ged.HasEventListener(type);
	}
	public bool HasEventListener(System.Enum type, object args)
	{
	    return ged.HasEventListener(type, args);
	}
}
