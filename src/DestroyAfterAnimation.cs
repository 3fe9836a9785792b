using UnityEngine;

/// <summary>
/// Destroys its GameObject once the named clip, on the first Animation found on this object or its
/// children, reaches 90 percent of its normalized time.
/// </summary>
public class DestroyAfterAnimation : MonoBehaviour {
    public AnimationClip destroyAnimation;
    public Animation animationComponent;

    void Start()
    {
        animationComponent = (Animation)GetComponentInChildren(typeof(Animation));
    }


    void Update () {

        // Without an Animation component nothing is checked, and the object stays.
        if (animationComponent != null)
            if (animationComponent[destroyAnimation.name].normalizedTime >= 0.9f)
                Destroy(gameObject);
    }
}
