/*
 * Spawns bonus effect prefabs as children of this button at its local origin. CleanupEffect
 * destroys every child of the transform, whether or not ShowBonusEffect created it.
 */
using UnityEngine;
using Belravio;

namespace GakeNeko
{
	public class BonusButton : MonoBehaviour {

		public GameObject bonusEffect;

		public void ShowBonusEffect()
		{
			CreateBonusEffect();
		}

		private void CreateBonusEffect()
		{
			GameObject obj = Instantiate(bonusEffect);
			obj.transform.SetParent(transform, false);
			obj.transform.position = Vector3.zero;
			obj.transform.localPosition = Vector3.zero;
		}

		public void CleanupEffect()
		{
			foreach ( Transform t in transform )
			{
				GameObject.Destroy(t.gameObject);
			}
		}
	}
}
