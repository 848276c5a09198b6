/*
 * One editor grid cell. A ballNumber below zero marks it empty; Setball and UnSetBall change that
 * number and the label, and a mouse click hands the cell to the editor.
 */
using UnityEngine;

namespace jalnoRia.Pool.LevelDesign
{
	public class BallOnPoolLevelDesignScr : MonoBehaviour 
	{
		public BallInfo bi;
		public GameObject border;
		public TextMesh txtBallNumber;

		[HideInInspector]
		public MeshRenderer ballMeshRenderer;
		[HideInInspector]
		public SphereCollider ballSphereCollider;

		void Awake()
		{
			ballMeshRenderer = GetComponent<MeshRenderer>();
			ballSphereCollider = GetComponent<SphereCollider>();
			ballMeshRenderer.enabled = false;
		}

		public void HideBall()
		{
			txtBallNumber.text = string.Empty;
		}

		void OnMouseUp()
		{
			MatchLevelDesignScr.instance.SetSelectedBallToPool(this);
		}

		public void ShowBall()
		{
			txtBallNumber.text = bi.ballNumber.ToString();
		}

		public bool HasBall()
		{
			if (bi.ballNumber < 0)
				return false;

			return true;
		}

		public void Setball(BallInfo bi)
		{
			// The reference is kept rather than copied, so the caller and this cell share edits to
			// the same BallInfo.
			this.bi = bi;

			if (HasBall())
				ShowBall();
			else
				HideBall();
		}

		public void UnSetBall()
		{
			bi.ballNumber = -1;
			HideBall();
		}
	}
}
