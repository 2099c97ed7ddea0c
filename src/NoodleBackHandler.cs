/*
 * Routes the back key (Escape) to whichever handler was registered most recently.
 * SetStateWithDelegate pushes a state and its handler onto two parallel stacks, and PopStack pops
 * both. Update calls the top handler on key release unless chartboostUp is set. Start pushes
 * BOOT_BASE alone, so the state stack holds one more entry than the handler stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NoodleBackHandler : MonoBehaviour
{
    public enum State
    {
        BOOT_BASE,
        TITLE_SCREEN,
        OVERLAY_POPUP,
        GAME_SCREEN,
        MORE_GAMES
    }

    public delegate void BackDelegate();
    
    private Stack<State> stateStack;
    private Stack<BackDelegate> delegateStack;

    private Dictionary<State, BackDelegate> _backHandlers;

    public bool chartboostUp;

    static NoodleBackHandler _instance;

    /// <summary>
    /// Found in the scene on first use; the stacks exist only after Start runs, so the static calls
    /// must come after it.
    /// </summary>
    public static NoodleBackHandler Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType<NoodleBackHandler>();
            }
            
            return _instance;
        }
    }

    public static State GetState()
    {
        return Instance.getState();
    }

    public static void PopStack()
    {
        Instance.popStack();
    }

    /// <summary>
    /// Each call is meant to be matched by one PopStack, which removes the state and the handler
    /// together.
    /// </summary>
    public static void SetStateWithDelegate(State state, BackDelegate delegit)
    {
        Instance.setState(state);
        Instance.pushDelegate(delegit);
    }

    private void Update()
    {
        State currState = this.getState();
        // No delegate is pushed with BOOT_BASE: until one is, a back press does nothing.
        BackDelegate backDelegit = this.delegateStack.Count > 0 ? this.delegateStack.Peek() : null;

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (backDelegit != null && !chartboostUp)
            {
                Debug.Log("********NoodleBackHandler back pressed");

                backDelegit();

                Debug.Log("Final State: " + getState().ToString());
            }
        }
         
    }

    // Use this for initialization
    protected void Start () {
        Debug.Log("********NoodleBackHandler Init");
        this.stateStack = new Stack<State>();
        this.delegateStack = new Stack<BackDelegate>();
        _backHandlers = new Dictionary<State, BackDelegate>(System.Enum.GetValues(typeof(State)).Length);
        chartboostUp = false;
        
        // Keeps the object, and so its stacks, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        this.setState(State.BOOT_BASE);
    }

    private State getState()
    {
        return this.stateStack.Peek();
    }

    private void popStack()
    {
        this.stateStack.Pop();
        this.delegateStack.Pop();

        Debug.Log("Popped state stack to " + this.getState().ToString());
    }

    private void setState(State state)
    {
        Debug.Log("NoodlebackHandler setSate: " + state);
        this.stateStack.Push(state);
    }

    private void pushDelegate(BackDelegate delegit)
    {
        this.delegateStack.Push(delegit);
    }
}
