/*
 * Sends trash along a spline in a loop. Start clones numPieces random templates under a new holder
 * and gives each an even offset along the spline, then hides the templates. Each frame one shared
 * spline position advances at pipeSpeed and wraps into 0..1. Each piece adds its offset, wraps
 * again and places itself with a shake and a spin.
 */
using UnityEngine;
using System.Collections.Generic;

public class HQTrashPipe : MonoBehaviour
{
	public GameObject[] trashPieceTemplates;
	public int numPieces = 10;
	private List<HQTrashPipePiece> pieces;

	public float pipeSpeed;
	public Spline pipeSpline;

	private float _splinePos;

	void Start()
	{
		pieces = new List<HQTrashPipePiece>();

		GameObject holder = new GameObject("Trash Holder");
		holder.transform.SetParent(transform);

		for( int i = 0; i < numPieces; i++ )
		{
			HQTrashPipePiece piece = new HQTrashPipePiece();
			int index = Random.Range(0, trashPieceTemplates.Length);
			piece.go = (GameObject)Object.Instantiate(trashPieceTemplates[index]);
			// The clone is forced active whatever the template's state.
			piece.go.SetActive( true );
			piece.go.transform.SetParent( holder.transform );
			// Spaces pieces evenly: with 10 pieces the offsets are 0, 0.1, up to 0.9.
			piece.splinePosOffset = (float)i / (float)numPieces;
			piece.Setup();
			pieces.Add(piece);
		}

		for( int i = 0; i < trashPieceTemplates.Length; i++ ) trashPieceTemplates[i].SetActive( false );
	}

	void Update()
	{
		// set up pieces oin spline
		_splinePos += 1 * Time.deltaTime * pipeSpeed;
		// Keeps the shared position in [0, 1).
		_splinePos = Mathf.Repeat( _splinePos, 1 );

		for( int i = 0; i < pieces.Count; i++ )
		{
			pieces[i].SetOnSpline( pipeSpline, _splinePos );
		}
	}
}

public class HQTrashPipePiece
{
	public GameObject go;
	public float splinePosOffset = 0;

	private Vector3 rotDirection;
	private float shakeDist = 0.3f;
	private float shakeSpeed = 1f;
	private float rotSpeed = 1;

	/// <summary>
	/// Randomizes the starting rotation, spin axis and spin speed (0.5 to 2) per piece.
	/// </summary>
	public void Setup()
	{
		go.transform.rotation = Random.rotation;
		rotDirection = Random.onUnitSphere;
		rotSpeed = Random.Range( 0.5f, 2 );
	}

	public void SetOnSpline( Spline s, float splinePos )
	{
		// get spline pos with offset
		float controlpos = splinePos + splinePosOffset;
		// Wraps past the end: 0.95 + 0.1 = 1.05 becomes 0.05.
		controlpos = Mathf.Repeat( controlpos, 1 );

		//set position
		go.transform.position = s.GetPositionOnSpline( controlpos );
		// The object's hash code is passed so each piece's shake differs from the others.
		go.transform.position = Utils.GetShakeOffsetPosition( go.transform.position, shakeDist, shakeSpeed, 1.0f, go.GetHashCode() );
	
		//set rotation
		go.transform.Rotate( rotDirection * rotSpeed );
	}
}
