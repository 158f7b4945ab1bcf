// What an animation clip of a scene does that the Animator stand-in does not play: while the animator is
// enabled, its target is shown in the clip's state and hidden in any other.
using UnityEngine;

class AnimatorClip : MonoBehaviour
{
    public Animator animator;
    public string state;
    public GameObject target;

    void LateUpdate()
    {
        if (animator.enabled) target.SetActive(animator.currentState == state);
    }
}
