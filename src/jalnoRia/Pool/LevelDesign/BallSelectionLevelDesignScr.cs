/*
 * One palette ball in the editor. A click asks the editor to select it, and the border shows the
 * selection. SetMeToPool flags the ball as placed and hides its mesh, and the editor then refuses
 * to select it until UnSetMeToPool restores it.
 */
using UnityEngine;

namespace jalnoRia.Pool.LevelDesign
{
	public class BallSelectionLevelDesignScr : MonoBehaviour 
	{
		public int ballNumber;

		[HideInInspector]
		public MeshRenderer ballMeshRenderer;
		[HideInInspector]
		public SphereCollider ballSphereCollider;
		public GameObject border;
		public TextMesh txtBallNumber;

		public bool isSetOnPool;

		void Awake()
		{
			isSetOnPool = false;
			ballMeshRenderer = GetComponent<MeshRenderer>();
			ballSphereCollider = GetComponent<SphereCollider>();
		}

		void OnMouseUp()
		{
			MatchLevelDesignScr.instance.SelectBallToSet(this);
		}

		public void SelectMe()
		{
			border.gameObject.SetActive(true);
		}

		public void UnSelectMe()
		{
			border.gameObject.SetActive(false);
		}

		public void SetMeToPool()
		{
			isSetOnPool = true;
			UnSelectMe();
			ballMeshRenderer.enabled = false;
		}

		public void UnSetMeToPool()
		{
			isSetOnPool = false;
			UnSelectMe();
			ballMeshRenderer.enabled = true;
		}
	}
}
