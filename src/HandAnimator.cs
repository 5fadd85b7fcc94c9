/*
 * Scripted hand-sprite motion built on DOTween. handAnimator(int) picks one of the ChangeHand_N
 * routines from the GameObject's own name, and the index then selects a preset within it. Each
 * preset snaps the local rotation and position, tweens the transform (and in some presets a child
 * sprite's color), and deactivates the hand when the motion completes. The other overload only
 * fires Animator triggers, and Playaudio plays audioClip. The object needs Animator,
 * SpriteRenderer and AudioSource components as used, and hand_3 and hand_4 presets also need a
 * first child with a SpriteRenderer.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class HandAnimator : MonoBehaviour
{
	/// <summary>
	/// Clip that Playaudio loads into the AudioSource; nothing else in this class reads it.
	/// </summary>
	public AudioClip audioClip;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Fires "Left" when FlipX is true and "Right" otherwise; the Animator is looked up on every
	/// call.
	/// </summary>
	public void handAnimator(bool FlipX)
	{
		if (FlipX)
		{
			base.transform.GetComponent<Animator>().SetTrigger("Left");
			return;
		}
		base.transform.GetComponent<Animator>().SetTrigger("Right");
	}

	/// <summary>
	/// Names other than hand_0 through hand_4, including a null name, fall through and nothing
	/// happens; the index is passed on unchanged.
	/// </summary>
	public void handAnimator(int index)
	{
		string name = base.transform.name;
		if (name != null)
		{
			if (!(name == "hand_0"))
			{
				if (!(name == "hand_1"))
				{
					if (name == "hand_2")
					{
						this.ChangeHand_2(index);
						return;
					}
					if (name == "hand_3")
					{
						this.ChangeHand_3(index);
						return;
					}
					if (!(name == "hand_4"))
					{
						return;
					}
					this.ChangeHand_4(index);
				}
				else
				{
					this.ChangeHand_1(index);
				}
				return;
			}
			this.ChangeHand_0(index);
		}
	}

	/// <summary>
	/// Presets 0 to 2 combine a vertical bob with a horizontal sweep; any other index does nothing.
	/// Preset 2 flips the sprite vertically and bobs downward instead of up.
	/// </summary>
	public void ChangeHand_0(int index)
	{
		switch (index)
		{
		case 0:
		{
			base.transform.GetComponent<SpriteRenderer>().flipY = false;
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(8f, 5f, 0f);
			Sequence shake = DOTween.Sequence();
			// The 2-second Y tween looped twice as a yoyo takes 4 s and returns to its start,
			// while the X tween inserted at time 0 runs alongside it for 5 s. For preset 0 the
			// hand goes from (8,5) to y 4 and back while x slides from 8 to -13, so the sequence
			// ends after 5 s.
			shake.Append(base.transform.DOLocalMoveY(4f, 2f, false).SetLoops(2, LoopType.Yoyo)).Insert(0f, base.transform.DOLocalMoveX(-13f, 5f, false)).OnComplete(delegate()
			{
				// On completion the sequence is killed, the captured variable cleared and the hand
				// hidden; the same pattern closes every sequence-based preset below.
				shake.Kill(false);
				shake = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 1:
		{
			base.transform.GetComponent<SpriteRenderer>().flipY = false;
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
			base.transform.localPosition = new Vector3(-9f, 8f, 0f);
			Sequence shake2 = DOTween.Sequence();
			shake2.Append(base.transform.DOLocalMoveY(3f, 2f, false).SetLoops(2, LoopType.Yoyo)).Insert(0f, base.transform.DOLocalMoveX(14f, 5f, false)).OnComplete(delegate()
			{
				shake2.Kill(false);
				shake2 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 2:
		{
			base.transform.GetComponent<SpriteRenderer>().flipY = true;
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(8f, -2f, 0f);
			Sequence shake3 = DOTween.Sequence();
			shake3.Append(base.transform.DOLocalMoveY(-3.5f, 2f, false).SetLoops(2, LoopType.Yoyo)).Insert(0f, base.transform.DOLocalMoveX(-13f, 5f, false)).OnComplete(delegate()
			{
				shake3.Kill(false);
				shake3 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		}
	}

	/// <summary>
	/// Every preset starts at local z 8 and brings z down to 0, so the hand appears to drop onto
	/// the plane before sliding.
	/// </summary>
	public void ChangeHand_1(int index)
	{
		switch (index)
		{
		case 0:
		{
			base.transform.GetComponent<SpriteRenderer>().flipY = false;
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(0f, 0f, 8f);
			// These are two independent tweens started together: z reaches 0 after 0.3 s, y
			// reaches -10 after 5 s, and only the Y tween's completion hides the hand.
			base.transform.DOLocalMoveZ(0f, 0.3f, false);
			base.transform.DOLocalMoveY(-10f, 5f, false).OnComplete(delegate()
			{
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 1:
		{
			base.transform.GetComponent<SpriteRenderer>().flipY = false;
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 30f));
			base.transform.localPosition = new Vector3(0f, 0f, 8f);
			Sequence shake = DOTween.Sequence();
			// Appended steps run one after another: 0.3 s to reach z 0, then 5 s to (15,-7,0), so
			// the hand is hidden after 5.3 s.
			shake.Append(base.transform.DOLocalMoveZ(0f, 0.3f, false)).Append(base.transform.DOLocalMove(new Vector3(15f, -7f, 0f), 5f, false)).OnComplete(delegate()
			{
				shake.Kill(false);
				shake = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 2:
		{
			base.transform.GetComponent<SpriteRenderer>().flipY = true;
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(-4f, 5f, 8f);
			// Three 1-second yoyo loops go 8→0→8→0, ending at z 0 after 3 s, the same moment the
			// 3-second X tween finishes and hides the hand.
			base.transform.DOLocalMoveZ(0f, 1f, false).SetLoops(3, LoopType.Yoyo);
			base.transform.DOLocalMoveX(14f, 3f, false).OnComplete(delegate()
			{
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		}
	}

	/// <summary>
	/// Each preset moves the hand itself across the screen and also spawns a copy that crosses on a
	/// second diagonal; both motions last 3 s. Unlike the other routines, no sprite flip is set
	/// here.
	/// </summary>
	public void ChangeHand_2(int index)
	{
		switch (index)
		{
		case 0:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(0f, 23f, 0f);
			base.transform.DOLocalMoveY(-23f, 3f, false).OnComplete(delegate()
			{
				base.transform.gameObject.SetActive(false);
			});
			// The copy is instantiated under the same parent, and this happens after the
			// original's tween has already started. Its own transform is set explicitly, and it is
			// destroyed rather than deactivated when its move ends.
			GameObject slash = UnityEngine.Object.Instantiate<GameObject>(base.transform.gameObject, base.transform.parent);
			slash.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
			slash.transform.localPosition = new Vector3(-23f, -15f, 0f);
			slash.transform.DOLocalMove(new Vector3(24f, 18f, 0f), 3f, false).OnComplete(delegate()
			{
				UnityEngine.Object.Destroy(slash);
			});
			break;
		}
		case 1:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 45f));
			base.transform.localPosition = new Vector3(-20f, 20f, 0f);
			base.transform.DOLocalMove(new Vector3(20f, -16f, 0f), 3f, false).OnComplete(delegate()
			{
				base.transform.gameObject.SetActive(false);
			});
			GameObject slash2 = UnityEngine.Object.Instantiate<GameObject>(base.transform.gameObject, base.transform.parent);
			slash2.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
			slash2.transform.localPosition = new Vector3(-23f, -15f, 0f);
			slash2.transform.DOLocalMove(new Vector3(24f, 18f, 0f), 3f, false).OnComplete(delegate()
			{
				UnityEngine.Object.Destroy(slash2);
			});
			break;
		}
		case 2:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
			base.transform.localPosition = new Vector3(20f, 18f, 0f);
			base.transform.DOLocalMove(new Vector3(-16f, -18f, 0f), 3f, false).OnComplete(delegate()
			{
				base.transform.gameObject.SetActive(false);
			});
			GameObject slash3 = UnityEngine.Object.Instantiate<GameObject>(base.transform.gameObject, base.transform.parent);
			slash3.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
			slash3.transform.localPosition = new Vector3(-18f, -15f, 0f);
			slash3.transform.DOLocalMove(new Vector3(8f, 20f, 0f), 3f, false).OnComplete(delegate()
			{
				UnityEngine.Object.Destroy(slash3);
			});
			break;
		}
		}
	}

	/// <summary>
	/// Presets start at z 8, sink to z 0, then run a motion with a flicker on the first child's
	/// sprite. The yoyo loop counts (10 and 4) are even, so the child's color ends back at its
	/// starting value.
	/// </summary>
	public void ChangeHand_3(int index)
	{
		switch (index)
		{
		case 0:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -35f));
			base.transform.localPosition = new Vector3(5f, -1f, 8f);
			Sequence shake = DOTween.Sequence();
			// Append places a step after the sequence's whole current length, inserted tweens
			// included. Timeline: z 0–0.5 s, y 0.5–1.5 s, flicker inserted at 1.5 s lasting 10×0.5
			// = 5 s, so the rotation wobble (4×1 s) runs 6.5–10.5 s, then y and z finish at 11.5
			// s.
			shake.Append(base.transform.DOLocalMoveZ(0f, 0.5f, false)).Append(base.transform.DOLocalMoveY(-3f, 1f, false)).Insert(1.5f, base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(10, LoopType.Yoyo)).Append(base.transform.DOLocalRotate(new Vector3(0f, 0f, -50f), 1f, RotateMode.Fast).SetLoops(4, LoopType.Yoyo)).Append(base.transform.DOLocalMoveY(-1f, 0.5f, false)).Append(base.transform.DOLocalMoveZ(8f, 0.5f, false)).OnComplete(delegate()
			{
				shake.Kill(false);
				shake = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 1:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -35f));
			base.transform.localPosition = new Vector3(0f, -1f, 8f);
			Sequence shake2 = DOTween.Sequence();
			// Two drag passes run back to back, each lowering to y -3 and flickering for 2 s, with
			// an x shift to 5 between them; the hand then rises back to z 8 before hiding.
			shake2.Append(base.transform.DOLocalMoveZ(0f, 0.5f, false)).Append(base.transform.DOLocalMoveY(-3f, 1f, false)).Append(base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(4, LoopType.Yoyo)).Append(base.transform.DOLocalMoveY(-1f, 1f, false)).Append(base.transform.DOLocalMoveX(5f, 1f, false)).Append(base.transform.DOLocalMoveY(-3f, 1f, false)).Append(base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(4, LoopType.Yoyo)).Append(base.transform.DOLocalMoveY(-1f, 0.5f, false)).Append(base.transform.DOLocalMoveZ(8f, 0.5f, false)).OnComplete(delegate()
			{
				shake2.Kill(false);
				shake2 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 2:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -35f));
			base.transform.localPosition = new Vector3(0f, -1f, 8f);
			Sequence shake3 = DOTween.Sequence();
			// Timeline: z 0–0.5 s, y 0.5–1.5 s, flicker 1.5–6.5 s, x move 6.5–7.5 s, move to
			// (10,-1.5,0) 7.5–8.5 s. The rotation back to 0 is inserted at 2.5 s, so it happens
			// during the flicker.
			shake3.Append(base.transform.DOLocalMoveZ(0f, 0.5f, false)).Append(base.transform.DOLocalMoveY(-3f, 1f, false)).Insert(1.5f, base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(10, LoopType.Yoyo)).Append(base.transform.DOLocalMoveX(3f, 1f, false)).Append(base.transform.DOLocalMove(new Vector3(10f, -1.5f, 0f), 1f, false)).Insert(2.5f, base.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 1f, RotateMode.Fast)).OnComplete(delegate()
			{
				shake3.Kill(false);
				shake3 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 3:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(8f, 0f, 8f);
			Sequence shake4 = DOTween.Sequence();
			// A 0.08 s drop makes the hand appear almost immediately before a 1-second move.
			shake4.Append(base.transform.DOLocalMoveZ(0f, 0.08f, false)).Append(base.transform.DOLocalMove(new Vector3(10f, -1.5f, 0f), 1f, false)).OnComplete(delegate()
			{
				shake4.Kill(false);
				shake4 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		}
	}

	/// <summary>
	/// Same sink, flicker and rise pattern as ChangeHand_3, but positioned on the left side;
	/// indices outside 0 to 3 do nothing.
	/// </summary>
	public void ChangeHand_4(int index)
	{
		switch (index)
		{
		case 0:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -35f));
			base.transform.localPosition = new Vector3(-6f, 4f, 8f);
			Sequence shake = DOTween.Sequence();
			shake.Append(base.transform.DOLocalMoveZ(0f, 0.5f, false)).Append(base.transform.DOLocalMoveY(6f, 1f, false)).Append(base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(4, LoopType.Yoyo)).Append(base.transform.DOLocalMoveY(4f, 0.5f, false)).Append(base.transform.DOLocalMoveZ(8f, 0.5f, false)).OnComplete(delegate()
			{
				shake.Kill(false);
				shake = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 1:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(-7f, 3.5f, 8f);
			Sequence shake2 = DOTween.Sequence();
			// Timeline: z 0–0.5 s, move 0.5–1.5 s, flicker 1.5–3.5 s, move back 3.5–4 s, rotate to
			// 70° 4–5 s, second flicker 5–7 s. The move to (-9.8,0,0) inserted at 3.5 s overlaps
			// the move back until 4 s.
			shake2.Append(base.transform.DOLocalMoveZ(0f, 0.5f, false)).Append(base.transform.DOLocalMove(new Vector3(-8.5f, 5.5f, 0f), 1f, false)).Append(base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(4, LoopType.Yoyo)).Append(base.transform.DOLocalMove(new Vector3(-7f, 3.5f, 0f), 0.5f, false)).Append(base.transform.DOLocalRotate(new Vector3(0f, 0f, 70f), 1f, RotateMode.Fast)).Insert(3.5f, base.transform.DOLocalMove(new Vector3(-9.8f, 0f, 0f), 1f, false)).Append(base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(4, LoopType.Yoyo)).OnComplete(delegate()
			{
				shake2.Kill(false);
				shake2 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 2:
		{
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(-7f, 3.5f, 8f);
			Sequence shake3 = DOTween.Sequence();
			// Timeline: z 0–0.5 s, flicker 0.5–2.5 s, move right 2.5–3 s, z back to 8 3–4 s. The
			// rotation to -35° is inserted at 2 s, so it starts during the flicker and ends at 3
			// s.
			shake3.Append(base.transform.DOLocalMoveZ(0f, 0.5f, false)).Append(base.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0.5f), 0.5f).SetLoops(4, LoopType.Yoyo)).Append(base.transform.DOLocalMove(new Vector3(5.5f, 3.5f, 0f), 0.5f, false)).Insert(2f, base.transform.DOLocalRotate(new Vector3(0f, 0f, -35f), 1f, RotateMode.Fast)).Append(base.transform.DOLocalMoveZ(8f, 1f, false)).OnComplete(delegate()
			{
				shake3.Kill(false);
				shake3 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		case 3:
		{
			// Only this preset sets the child's flipY, clearing it before the short drop-and-move.
			base.transform.GetChild(0).GetComponent<SpriteRenderer>().flipY = false;
			base.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
			base.transform.localPosition = new Vector3(-7f, 4f, 8f);
			Sequence shake4 = DOTween.Sequence();
			shake4.Append(base.transform.DOLocalMoveZ(0f, 0.08f, false)).Append(base.transform.DOLocalMove(new Vector3(-8.5f, 5.5f, 0f), 1f, false)).OnComplete(delegate()
			{
				shake4.Kill(false);
				shake4 = null;
				base.transform.gameObject.SetActive(false);
			});
			break;
		}
		}
	}

	/// <summary>
	/// Each call replaces the AudioSource clip and starts playback from the beginning.
	/// </summary>
	public void Playaudio()
	{
		base.transform.GetComponent<AudioSource>().clip = this.audioClip;
		base.transform.GetComponent<AudioSource>().Play();
	}
}
