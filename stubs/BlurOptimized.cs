// Stand-in for the BlurOptimized image effect of Unity's standard assets. It blurs nothing: its
// size, iterations and enabled are what the start shows.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize = 0;
		public int blurIterations = 1;
	}
}
