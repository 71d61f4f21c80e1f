using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DiceClient
{
	/// <summary>
	/// The board camera: at its start position, following a moving object, or zoomed in on a
	/// pawn.
	/// </summary>
	public class CameraController : MonoSingleton<CameraController>
	{
		public Vector3 followOffset = new Vector3(0f, 6f, -6f);
		public Vector3 zoomOffset = new Vector3(0f, 3f, -3f);
		public float smooth = 5f;

		private Vector3 startPos;
		private float outroSpeed;

		public GameObject Target { get; private set; }
		public Pawn TargetPawn { get; private set; }
		public bool IsZoomIn { get; private set; }

		private void Awake()
		{
			startPos = transform.position;
		}

		public void ResetPos()
		{
			Release();
			transform.position = startPos;
		}

		public void Follow(GameObject target, Pawn pawn)
		{
			Target = target;
			TargetPawn = pawn;
			outroSpeed = 0f;
		}

		/// <param name="immediately">Jumps to the pawn instead of gliding there.</param>
		public void ZoomIn(Pawn pawn, bool immediately = false)
		{
			Follow(pawn.gameObject, pawn);
			IsZoomIn = true;
			if (immediately)
				transform.position = pawn.transform.position + zoomOffset;
		}

		public void ZoomOut()
		{
			Release();
		}

		/// <summary>
		/// At the end of the match: back to the start position over duration seconds.
		/// </summary>
		public void ZoomOutro(float duration)
		{
			Release();
			outroSpeed = Vector3.Distance(transform.position, startPos) / duration;
		}

		private void Release()
		{
			Target = null;
			TargetPawn = null;
			IsZoomIn = false;
			outroSpeed = 0f;
		}

		private void LateUpdate()
		{
			if (Target != null)
				transform.position = Vector3.Lerp(transform.position, Target.transform.position + (IsZoomIn ? zoomOffset : followOffset), smooth * Time.deltaTime);
			else if (outroSpeed > 0f)
				transform.position = Vector3.MoveTowards(transform.position, startPos, outroSpeed * Time.deltaTime);
			else
				transform.position = startPos;
		}
	}
}
