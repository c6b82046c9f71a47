/*
 * Configures an accordion UI group. Adding it also requires a vertical layout group, a content
 * size fitter and a toggle group, and it exposes a serialized transition mode, Instant or Tween,
 * and a transition duration defaulting to 0.3.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(VerticalLayoutGroup), typeof(ContentSizeFitter), typeof(ToggleGroup))]
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    public class Accordion : MonoBehaviour
    {
        public enum Transition { Instant, Tween}

        [SerializeField]
        private Transition m_Transition;
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }

        [SerializeField]
        private float m_TransitionDuration = 0.3f;
        public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
    }
}
