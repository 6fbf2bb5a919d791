/*
 * Animator state script that, on every update frame of its state, passes itself to the
 * StateController on the Animator's GameObject or its children whose LayerIndex matches the
 * state's layer. It finds that controller once and caches it for this behaviour instance. The
 * enter and exit callbacks only pass through to LogStateInfo.
 */
using UnityEngine;

public class StateBehaviour : StateMachineBehaviour
{
    public string                   Name;
    public StateType                Type;

    private StateController         stateController;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        LogStateInfo("OnStateEnter", animator, stateInfo, layerIndex);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UpdateStateController(animator, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        LogStateInfo("OnStateExit", animator, stateInfo, layerIndex);
    }

    private void UpdateStateController(Animator animator, int layerIndex)
    {
        if (!stateController)
        {
            // GetComponentsInChildren also searches the Animator's own GameObject. The search runs
            // again only while the cached reference tests false, as it does for a destroyed Unity
            // object.
            StateController[] stateControllers = animator.gameObject.GetComponentsInChildren<StateController>();

            foreach (StateController controller in stateControllers)
            {
                if (controller.LayerIndex != layerIndex)
                {
                    continue;
                }

                // The first controller on this layer is kept and any further matches are ignored.
                stateController = controller;
                break;
            }
        }

        stateController.UpdateCurrentState(this);
    }

    private void LogStateInfo(string text, Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

    }

    public enum StateType
    {
        Looped,
        OneShot
    }
}
