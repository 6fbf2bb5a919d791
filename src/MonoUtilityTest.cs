/*
 * Two integration tests for MonoUtility repeated callbacks at 2 and 3 second intervals. In the
 * first test, each callback records the whole seconds since its previous call, and Func2 asserts
 * both gaps match their intervals. In the second test, each callback unregisters itself on its
 * first call and records its delay. A 5-second callback then asserts the recorded values.
 */
using UnityEngine;
using NorneRel.Utilities.Mono;

public class CallbackAddSuccessTest : MonoBehaviour
{
    private MonoUtility mono;

    private float func1Timer;
    private float func2Timer;

    private float actualDelayFunc1;
    private float actualDelayFunc2;

    private float func1Interval = 2f;
    private float func2Interval = 3f;

    private void Awake()
    {
        mono = new MonoUtility(false);
    }

    private void Start()
    {
        func1Timer = Time.time;
        func2Timer = Time.time;

        mono.RegisterForRepeatedCallback(Func1, func1Interval);
        mono.RegisterForRepeatedCallback(Func2, func2Interval);
    }

    void Func1()
    {
        // For example, a call at 4.02 with the timer at 2.01 rounds 2.01 to 2, which matches
        // func1Interval.
        actualDelayFunc1 = Mathf.RoundToInt(Time.time - func1Timer);
        func1Timer = Time.time;
    }

    void Func2()
    {
        actualDelayFunc2 = Mathf.RoundToInt(Time.time - func2Timer);

        // On Func2's first call at about 3s, Func1 has already fired at about 2s, so both gaps are
        // set.
        IntegrationTest.Assert(actualDelayFunc1 == func1Interval && actualDelayFunc2 == func2Interval);

        func2Timer = Time.time;
    }
}

public class CallbackRemoveSuccessTest : MonoBehaviour
{
    private MonoUtility mono;

    private float func1Timer;
    private float func2Timer;

    private float func1Interval = 2f;
    private float func2Interval = 3f;

    /// <summary>
    /// Starting at 1 means the assertions fail until both callbacks have stored their real delays.
    /// </summary>
    private float func1CallCounter = 1;
    private float func2CallCounter = 1;

    private void Awake()
    {
        mono = new MonoUtility(false);
    }

    private void Start()
    {
        func1Timer = Time.time;
        func2Timer = Time.time;

        mono.RegisterForRepeatedCallback(Func1, func1Interval);
        mono.RegisterForRepeatedCallback(Func2, func2Interval);
        
        // Runs at 5s, after the single calls at 2s and 3s.
        mono.RegisterForRepeatedCallback(
        () => { IntegrationTest.Assert(func1CallCounter == func1Interval && func2CallCounter == func2Interval);
            }, 5f);
    }

    void Func1()
    {
        // Unregistering inside the callback makes Func1 run only once.
        mono.UnregisterCallback(Func1);
        func1CallCounter = Mathf.RoundToInt(Time.time - func1Timer);
        func1Timer--;
    }

    void Func2()
    {
        mono.UnregisterCallback(Func2);
        func2CallCounter = Mathf.RoundToInt(Time.time - func2Timer);

        IntegrationTest.Assert(func1CallCounter == func1Interval && func2CallCounter == func2Interval);

        func2Timer--;
    }
}
