// Stands in for the standard assets' ScreenSpaceAmbientOcclusion image effect: a component that can be enabled, and draws nothing.
namespace UnityStandardAssets.ImageEffects {
	public class ScreenSpaceAmbientOcclusion : UnityEngine.MonoBehaviour {
	}
}
