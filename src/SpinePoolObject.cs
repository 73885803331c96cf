using Spine.Unity;
using UnityEngine;

/// <summary>
/// Carries the pool keys of a spine object; Recircle hands it back to SpriteSpineManager, under
/// which it waits inactive so scene changes don't destroy it.
/// </summary>
public class SpinePoolObject : MonoBehaviour
{
    public string path;
    public string skin;

    /// <summary>
    /// Animation "none" leaves the skeleton without an animation.
    /// </summary>
    public void Init(string path, string skin, string animation)
    {
        this.path = path;
        this.skin = skin;
        gameObject.SetActive(true);
        SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (skeletonAnimation != null)
        {
            skeletonAnimation.initialSkinName = skin;
            skeletonAnimation.Skeleton.SetSkin(skin);
        }
        if (animation != "none")
        {
            SetAnimation(animation, true);
        }
    }

    public void SetAnimation(string animationName, bool loop)
    {
        SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (skeletonAnimation != null)
        {
            skeletonAnimation.AnimationState.SetAnimation(0, animationName, loop);
        }
    }

    public void Recircle()
    {
        SpriteSpineManager.Instance.RecircleSpine(gameObject);
        transform.SetParent(SpriteSpineManager.Instance.transform);
        gameObject.SetActive(false);
    }
}
