using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine.UI;

/// <summary>
/// Freehand drawing with the mouse or one finger. Right mouse or a second finger pans every stroke.
/// Undo moves strokes from vectorLines to revokeLines, and redo moves them back.
/// </summary>
public class DratfDrawLinesMouse : MonoBehaviour {

	public int maxPoints = 5000;
	public float lineWidth = 4.0f;
	public int minPixelMove = 5;
	public bool useEndCap;
	public Texture2D lineTex; //Used only if useEndCap is false
	public Texture2D capLineTex; //Used if useEndCap is true
	public Texture2D capTex; //Used if useEndCap is true
	public float capLineWidth = 20.0f;
	public bool line3D;
	public float distanceFromCamera = 1.0f; //Used only if line3D is true
	public GameObject mask;
	public bool Drag = true;

	public Image BtnPrevious;
	public Image Btnback;
	public Image BtnClear;
	public Image BtnColse;
	public GameObject DraftPanel;
	public GameObject DraftManager;


	//MARK -  private varibale
	private List<VectorLine> vectorLines = new List<VectorLine>();
	private List<VectorLine> revokeLines = new List<VectorLine>();

	private Vector2 previousPosition;
	private int sqrMinPixelMove;
	private bool canDraw;
	private float useLineWidth;
	private Texture2D tex;
	// Use this for initialization
	void Start () {
		// Texture and width are chosen once here; later changes to useEndCap do not affect them.
		if (useEndCap) {
			VectorLine.SetEndCap ("RoundCap", EndCap.Mirror, capLineTex, capTex);
			tex = capLineTex;
			useLineWidth = capLineWidth;
		} else {
			tex = lineTex;
			useLineWidth = lineWidth;
		}
	}

	void addLine() {
		VectorLine tmpLine;
		if (line3D) {
			tmpLine = new VectorLine ("DrawnLine3D", new List<Vector2>(), tex, useLineWidth, LineType.Continuous,Joins.Weld);
		}
		else {
			tmpLine = new VectorLine ("DrawnLine", new List<Vector2>(), tex, useLineWidth, LineType.Continuous,Joins.Weld);
		}

		tmpLine.drawTransform = transform;
		// Removal code below assumes each line adds one child under mask, in the same order as
		// vectorLines.
		tmpLine.SetMask(mask);
		if (useEndCap) {
			tmpLine.endCap = "RoundCap";
		}
		// Squared so it can be compared with sqrMagnitude without a square root: minPixelMove 5
		// gives 25.
		sqrMinPixelMove = minPixelMove*minPixelMove;
		vectorLines.Add (tmpLine);
	}

	// Update is called once per frame
	void Update () {

		// No touches means the mouse path. One touch draws. Two or more touches only pan.
		if(Input.touchCount == 0){
			Vector2 mousePos = GetMousePos();

			//Get the initial mouse position for dragging
			if (Input.GetMouseButtonDown (0)) {
				// Each press starts a new stroke whose first point is the press position.
				addLine ();
				previousPosition = GetMousePos ();
				//points2 is currently seen as our collection of points, so we add the initial mouse position
				vectorLines[vectorLines.Count-1].points2.Add(mousePos);
				canDraw = true;
				//If the click has dragged the mouse with left button enough distance to count as a drag, then add the tiniest amount of movement
				//This is good in case the user moves the mouse too fast; if the dragging is done too fast, the sqrMagnitude may not be enough
				//to trigger a new point in the line, so it won't record the drag at all.
			}
			else if (Input.GetMouseButton (0) && (GetMousePos ()-previousPosition).sqrMagnitude > sqrMinPixelMove && canDraw) {
				//Update the most recent position
				previousPosition = GetMousePos ();
				//Another point to add to the mouse
				vectorLines[vectorLines.Count-1].points2.Add(mousePos);
				//Check the number of points to see if we need to cap it
				int pointsCount = vectorLines[vectorLines.Count-1].points2.Count;
				//Draws the current points
				vectorLines[vectorLines.Count-1].Draw();
				//If we've got too many points, we're capped and can't draw anymore
				if (pointsCount >= maxPoints)
				{
					// At maxPoints this stroke stops growing; the next press starts a fresh one.
					canDraw = false;
				}
			}
			else if (Input.GetMouseButtonDown(1)) {
				//We're starting a drag with the right button, so grab the mouse position.
				previousPosition = GetMousePos();
			}
			else if (Input.GetMouseButton (1) && Drag) {
				//Loop through all points, along with the delta movement:
				for(int j=0;j<vectorLines.Count;j++){
					for (int i = 0; i < vectorLines[j].points2.Count; i++) {
						vectorLines[j].points2[i] = new Vector2 (vectorLines [j].points2 [i].x + mousePos.x - previousPosition.x,
							vectorLines [j].points2 [i].y + mousePos.y - previousPosition.y);
					}
					vectorLines[j].Draw();
				}
				//Move our "last position" to the new position for the next time around.
				previousPosition = GetMousePos();
			} else if (Input.GetMouseButtonUp (0)) {
				Debug.Log ("-----------Input.GetMouseButtonUp(0)------------------------");	
				// Strokes under 3 points are dropped with their mask child. A press followed by
				// one move has 2 points and is dropped.
				if (vectorLines.Count > 0 && vectorLines [vectorLines.Count - 1].points2.Count < 3) {
					vectorLines.RemoveAt (vectorLines.Count - 1);
					Destroy (mask.transform.GetChild (mask.transform.childCount-1).gameObject);
				} else {
					// Keeping a new stroke discards the redo history.
					revokeLines.Clear ();
					Button btnBack = Btnback.GetComponent<Button> ();
					btnBack.enabled = false;
					Btnback.sprite = Resources.Load ("Draft/Button_05", typeof(Sprite)) as Sprite;
				}
				Button btnPrevious = BtnPrevious.GetComponent<Button> ();
				// Undo is enabled only while at least one stroke exists.
				if (vectorLines.Count > 0) {
					btnPrevious.enabled = (true);
					BtnPrevious.sprite = Resources.Load ("Draft/Button_02", typeof(Sprite)) as Sprite;
				} else {
					btnPrevious.enabled = (false);
					BtnPrevious.sprite = Resources.Load ("Draft/Button_05", typeof(Sprite)) as Sprite;
				}
			}

		}else if(Input.touchCount == 1){
			Touch touch  = Input.GetTouch (0);
			Vector2 mousePos = touch.position;
			//Get the initial mouse position for dragging
			if (touch.phase ==TouchPhase.Began) {
				addLine ();
				previousPosition = touch.position;
				//points2 is currently seen as our collection of points, so we add the initial mouse position
				vectorLines[vectorLines.Count-1].points2.Add(mousePos);
				canDraw = true;
				//If the click has dragged the mouse with left button enough distance to count as a drag, then add the tiniest amount of movement
				//This is good in case the user moves the mouse too fast; if the dragging is done too fast, the sqrMagnitude may not be enough
				//to trigger a new point in the line, so it won't record the drag at all.
			}
			else if (touch.phase == TouchPhase.Moved && (touch.position-previousPosition).sqrMagnitude > sqrMinPixelMove && canDraw) {
				//Update the most recent position
				previousPosition = touch.position;
				//Another point to add to the mouse
				vectorLines[vectorLines.Count-1].points2.Add(mousePos);
				//Check the number of points to see if we need to cap it
				int pointsCount = vectorLines[vectorLines.Count-1].points2.Count;
				//Draws the current points
				vectorLines[vectorLines.Count-1].Draw();
				//If we've got too many points, we're capped and can't draw anymore
				if (pointsCount >= maxPoints)
				{
					canDraw = false;
				}
			}
			else if (touch.phase == TouchPhase.Canceled ||touch.phase == TouchPhase.Ended ) {
				Debug.Log ("-----------Input.GetMouseButtonUp(0)------------------------");	
				if (vectorLines.Count > 0 && vectorLines [vectorLines.Count - 1].points2.Count < 3) {
					vectorLines.RemoveAt (vectorLines.Count - 1);
					Destroy (mask.transform.GetChild (mask.transform.childCount-1).gameObject);
				} else {
					revokeLines.Clear ();
					Button btnBack = Btnback.GetComponent<Button> ();
					btnBack.enabled = false;
					Btnback.sprite = Resources.Load ("Draft/Button_05", typeof(Sprite)) as Sprite;
				}
				Button btnPrevious = BtnPrevious.GetComponent<Button> ();
				if (vectorLines.Count > 0) {
					btnPrevious.enabled = (true);
					BtnPrevious.sprite = Resources.Load ("Draft/Button_02", typeof(Sprite)) as Sprite;
				} else {
					btnPrevious.enabled = (false);
					BtnPrevious.sprite = Resources.Load ("Draft/Button_05", typeof(Sprite)) as Sprite;
				}
			}
		}else if(Input.touchCount > 1 && Drag){
			// Only the second touch is read, and nothing is drawn while two or more touches are
			// down.
			Touch touch  = Input.GetTouch(1);
			Vector2 mousePos = touch.position;
			if (touch.phase ==TouchPhase.Began) {
				previousPosition = touch.position;
			}
			else if (touch.phase == TouchPhase.Moved)  {
				for(int j=0;j<vectorLines.Count;j++){
					for (int i = 0; i < vectorLines[j].points2.Count; i++) {
						vectorLines[j].points2[i] = new Vector2 (vectorLines [j].points2 [i].x + mousePos.x - previousPosition.x,
							vectorLines [j].points2 [i].y + mousePos.y - previousPosition.y);
					}
					vectorLines[j].Draw();
				}
				//Move our "last position" to the new position for the next time around.
				previousPosition = touch.position;
			}
		}
	}
	Vector2 GetMousePos ()
	{
		Vector3 mouseVec = Input.mousePosition;
		// With line3D, the point is projected to world space at distanceFromCamera; otherwise raw
		// screen pixels are used.
		if (line3D) {
			mouseVec.z = distanceFromCamera;
			return (Camera.main.ScreenToWorldPoint (mouseVec));
		}
		return (mouseVec);
	}
		
	/**
	 *PRAGMA MARK -  UiEvent BtnPrevious
	 */
	public void OnClick_BtnPrevious(){
		// Runs after 0.1s by method name, so renaming DrawPrevious would silently stop undo.
		Invoke("DrawPrevious",0.1f);
	}
	private void DrawPrevious(){
		Debug.Log ("-----------OnClick_BtnPrevious------------------------");	
		// Needs at least one stroke. The undo button is disabled only once this has run, so a second
		// press within 0.1s finds the list empty and does nothing.
		if (vectorLines.Count == 0) return;
		revokeLines.Add (vectorLines[vectorLines.Count-1]);
		vectorLines.RemoveAt (vectorLines.Count - 1);
		Destroy (mask.transform.GetChild (mask.transform.childCount - 1).gameObject);
		Button btnBack = Btnback.GetComponent<Button>();
		btnBack.enabled = (true);
		Btnback.sprite = Resources.Load("Draft/Button_02", typeof(Sprite)) as Sprite;
		Button btnPrevious = BtnPrevious.GetComponent<Button>();
		if (vectorLines.Count == 0) {
			btnPrevious.enabled = (false);
			BtnPrevious.sprite = Resources.Load("Draft/Button_05", typeof(Sprite)) as Sprite;
		}
	}
	/**
	 * PRAGMA MARK -  UiEvent Btnback
	 */
	public void OnClick_Btnback(){
		Invoke("DrawBtnBack",0.1f);
	}
	private void DrawBtnBack(){
		if (revokeLines.Count > 0) {
			// Redo builds a new line from the undone points, because the undone line's mask child
			// was destroyed.
			addLine ();
			for(int i =0 ;i<revokeLines[revokeLines.Count-1].points2.Count; i++){
				vectorLines[vectorLines.Count-1].points2.Add( revokeLines[revokeLines.Count-1].points2[i]);
			}
			vectorLines[vectorLines.Count-1].Draw();
			revokeLines.RemoveAt (revokeLines.Count - 1);
			Button btnPrevious = BtnPrevious.GetComponent<Button>();
			btnPrevious.enabled = (true);
			BtnPrevious.sprite = Resources.Load ("Draft/Button_02", typeof(Sprite)) as Sprite;
			if (revokeLines.Count == 0) {
				Button btnBack = Btnback.GetComponent<Button>();
				btnBack.enabled = (false);
				Btnback.sprite = Resources.Load("Draft/Button_05", typeof(Sprite)) as Sprite;
			}
		} else {
			Button btnBack = Btnback.GetComponent<Button>();
			btnBack.enabled = (false);
			Btnback.sprite = Resources.Load ("Draft/Button_02", typeof(Sprite)) as Sprite;
		}
	}

	/**
	 * PRAGMA MARK -  UiEvent BtnClear
	 */
	public void OnClick_BtnClear(){
		revokeLines.Clear ();
		vectorLines.Clear ();
		// Destroy is deferred, so indexing up to childCount reaches every child.
		for(int i =0 ;i<mask.transform.childCount; i++){
			Destroy (mask.transform.GetChild (i).gameObject);
		}
		Button btnBack = Btnback.GetComponent<Button>();
		btnBack.enabled = (false);
		Btnback.sprite = Resources.Load("Draft/Button_05", typeof(Sprite)) as Sprite;
		Button btnPrevious = BtnPrevious.GetComponent<Button>();
		btnPrevious.enabled = (false);
		BtnPrevious.sprite = Resources.Load("Draft/Button_05", typeof(Sprite)) as Sprite;
	}

	/**
	 * PRAGMA MARK -  UiEvent BtnColse
	 */
	public void OnClick_BtnColse(){
		// Closing only hides the panels; strokes and undo history remain.
		DraftPanel.SetActive (false);
		DraftManager.SetActive (false);
	}
}
