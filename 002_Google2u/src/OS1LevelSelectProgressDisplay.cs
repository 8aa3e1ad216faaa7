/*
 * Draws the level-select progress row. It makes one dot per level-select delivery, spreads the
 * dots evenly across width and bobs them on a sine wave, joins the dots up to the current index
 * with a line, and springs a cursor toward the current dot. OS1LevelSelect calls Setup and
 * ManualUpdate, so the layout only animates while that window drives it.
 */
using UnityEngine;
using System.Collections.Generic;

public class OS1LevelSelectProgressDisplay : MonoBehaviour
{
	public Transform cursor;

	public Transform levelDot;

	public LineRenderer line;

	List<Transform> _dots;

	SpringVector3 _cursorSpring = new SpringVector3(60f, 0.3f);

	public float width = 3f;

	int _currentIndex = 0;

	public float _sinSpeed = 5f;
	public float _sinAmount = 1f;
	public float _sinDist = 1f;

	bool _setup;

	void Start ()
	{
		Setup();
	}

	/// <summary>
	/// Guarded so that calls from both Start and the level-select window create the dots only once;
	/// the template dot is hidden afterwards.
	/// </summary>
	public void Setup ()
	{
		if (!_setup)
		{
			_dots = new List<Transform>();
			for (int i = 0; i < DataManager.GetDeliveryListLevelSelect().Count; i++)
			{
				GameObject g = Instantiate (levelDot.gameObject, levelDot.parent);
				g.transform.localPosition = Vector3.zero;
				_dots.Add(g.transform);
			}

			levelDot.gameObject.SetActive(false);

			LayoutDots();
			SetIndex(_currentIndex);

			_setup = true;
		}
	}

	public void ManualUpdate ()
	{
		LayoutDots();
		UpdateLine();
		_cursorSpring.Update();
		cursor.position = _cursorSpring.CurrentPos;
		// The target is refreshed every frame because the dots keep bobbing.
		_cursorSpring.TargetValue = _dots[_currentIndex].position;
	}

	public void SetIndex (int index)
	{
		_currentIndex = index;
		_cursorSpring.TargetValue = _dots[index].position;
		UpdateLine();
	}

	void LayoutDots ()
	{
		Vector3 startPos = transform.position;
		startPos.x -= width * 0.5f;

		Vector3 endPos = transform.position;
		endPos.x += width * 0.5f;

		for (int i = 0; i < _dots.Count; i++)
		{
			// Dots are spaced evenly across width, centered on this transform. With width 3 and 4
			// dots, the X offsets are -1.5, -0.5, 0.5 and 1.5; each index then gets its own phase
			// of the sine bob.
			_dots[i].position = Vector3.Lerp(startPos, endPos, (float)i/(float)(_dots.Count - 1));
			_dots[i].position += Vector3.up * Mathf.Sin((Time.unscaledTime * _sinSpeed) + (i*_sinDist)) * _sinAmount;
		}
	}

	void UpdateLine ()
	{
		// The line has one point per dot from the first up to the current one, so index 0 leaves a
		// single point.
		line.positionCount = _currentIndex + 1;
		for (int i = 0; i < _currentIndex + 1; i++)	
		{
			line.SetPosition(i, _dots[i].position);
		}
	}
}
