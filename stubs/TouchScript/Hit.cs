// Stand-in for TouchScript's hit results (TouchScript.Hit): a hit names the touched object.
using UnityEngine;

namespace TouchScript.Hit
{
    public interface ITouchHit
    {
        Transform Transform { get; }
    }

    public interface ITouchHit2D : ITouchHit
    {
    }

    internal class TouchHit2D : ITouchHit2D
    {
        private readonly Transform transform;

        public TouchHit2D(Transform transform)
        {
            this.transform = transform;
        }

        public Transform Transform
        {
            get { return transform; }
        }
    }
}
