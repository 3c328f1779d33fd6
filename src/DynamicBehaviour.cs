using UnityEngine;

/// <summary>
/// Lets code add behaviour to an object at run time: every handler added is called each frame.
/// </summary>
public class DynamicBehaviour : MonoBehaviour
{
    public delegate void BehaviourHandler(DynamicBehaviour caller);

    private BehaviourHandler behaviours;

    public void AddBehaviour(BehaviourHandler handler)
    {
        behaviours += handler;
    }

    private void Update()
    {
        if (behaviours != null)
            behaviours(this);
    }
}
