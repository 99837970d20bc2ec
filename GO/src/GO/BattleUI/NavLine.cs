/*
 * Draws arrow segments from a vehicle to its queued waypoints, using a ring buffer of MaxPoints
 * Vectrosity lines indexed by startIndex and endIndex. napAdd appends at endIndex. napDelete
 * either drops the oldest point (index -1) or trims newer points from the tail, and napOver tints
 * the tail. LateUpdate redraws the first segment from the vehicle's current position and fades it
 * out once the vehicle is within 23 units. Handlers are subscribed to Vehicle events in Start and
 * removed in OnDestroy; the component removes itself when nav lines are turned off or the vehicle
 * is not owned.
 */
using UnityEngine;
using Vectrosity;

// Dynamic Navigation line a vehicles leaves behind
namespace GO.BattleUI
{
	public class NavLine : MonoBehaviour
	{
		private const int MaxPoints = 10;

		public Material LineMaterial;
		public Texture2D FrontTex;
		public Texture2D EndTex;

		private bool Selected;
		private int startIndex;
		private int endIndex;
		private Vehicle vehicle;

		private Transform myTransform;
		/// <summary>
		/// Static, so the "arrow" end cap is registered only once across all instances.
		/// </summary>
		private static bool endCapArrowSet;

		private readonly VectorLine[] navLine = new VectorLine[MaxPoints];
		
		// line points
		private readonly Vector2[] points = new Vector2[MaxPoints];
		private readonly Color activeColor = new Color(0.7f, 0.9f, 0.6f, 0.55f);

		private int totalPoints {
			get {
				// Examples: start 2 and end 5 give 3, and start 8 and end 2 give 10 - 6 = 4; equal
				// indexes give MaxPoints.
				return (startIndex >= endIndex ? MaxPoints - (startIndex - endIndex) : endIndex - startIndex);
			}
		}

		// width is based on FieldOfView
		private float LineWidth {
			get {
				// A field of view of 60 gives width 14, and 80 gives 10.
				return 10f + (80f - Camera.main.fieldOfView) / 5;
			}
		}
		
		private void Awake() {
			vehicle = GetComponent<Vehicle>();
			if (!Settings.showNavLines) {
				Destroy(this);
				return;
			}

			myTransform = transform;
		}

		private void Start() {
			if (!vehicle.IsMine) {
				Destroy(this);
				return;
			}

			// subscribe for events
			vehicle.OnSelected += new Vehicle.SelectedHandler(selected);
			vehicle.OnNapCreate += new Vehicle.NapCreateHandler(napAdd);
			vehicle.OnNapDelete += new Vehicle.NapDeleteHandler(napDelete);
			vehicle.OnNapOver += new Vehicle.NapOverHandler(napOver);

			// create arrow point
			if (!endCapArrowSet) {
				VectorLine.SetEndCap("arrow", EndCap.Both, LineMaterial, EndTex, FrontTex);
				endCapArrowSet = true;
			}
			
			// create main line
			for (int i = 0; i < MaxPoints; i += 1) {
				navLine[i] = new VectorLine(name + "-NavLine-" + i, new Vector3[2], activeColor, LineMaterial, 10f);
				navLine[i].endCap = "arrow";
				navLine[i].depth = 0;
				navLine[i].vectorObject.transform.parent = Folders.Vectors;
			}
		}

		private void LateUpdate() {
			if (endIndex == startIndex || points[startIndex] == Vector2.zero) {
				return;
			}

			// Farther than 23 units, the segment is redrawn from the vehicle, trimmed by 10 at the
			// vehicle end and 8 at the waypoint end; closer than that, its alpha drops by 0.5 per
			// second.
			if (Vector2.Distance(points[startIndex], myTransform.position.V2()) > 23f) {
				navLine[startIndex].points3[0] = Vector2.MoveTowards(myTransform.position.V2(), points[startIndex], 10).V3(0.7f);
				navLine[startIndex].points3[1] = Vector2.MoveTowards(points[startIndex], myTransform.position.V2(), 8).V3(0.7f);
				navLine[startIndex].lineWidth = (Selected ? LineWidth : LineWidth - 3f);
				navLine[startIndex].Draw3D();
			} else {
				Color cl = navLine[startIndex].color;
				if (cl.a > 0) {
					cl.a -= Time.deltaTime * 0.5f;
					navLine[startIndex].SetColor(cl);
				}
			}
		}
		
		private void selected(bool selected) {
			Selected = selected;
			foreach (VectorLine line in navLine) {
				line.lineWidth = selected ? LineWidth : LineWidth - 3f;
				line.SetColor((selected ? activeColor : new Color(0.41f, 0.6f, 0.3f, 0.39f)));
				line.Draw3D();
			}
		}

		private void napAdd(Vector2 position) {
			// An occupied slot at endIndex means the buffer is full, so the new point is dropped.
			if (points[endIndex] != Vector2.zero) {
				return;
			}

			// The segment starts at the vehicle when nothing is queued, otherwise at the previous
			// point, with index 0 wrapping back to 9.
			Vector2 v = endIndex == startIndex ? myTransform.position.V2() : points[endIndex == 0 ? MaxPoints - 1 : endIndex - 1];
			// Points within 13 units are still stored, but no segment is drawn for them.
			if (Vector2.Distance(v, position) > 13) {
				navLine[endIndex].points3[0] = Vector2.MoveTowards(v, position, 3.5f).V3(0.7f);
				navLine[endIndex].points3[1] = Vector2.MoveTowards(position, v, 8).V3(0.7f);
				navLine[endIndex].lineWidth = LineWidth;
				navLine[endIndex].SetColor(activeColor);
				navLine[endIndex].Draw3D();
			}

			points[endIndex] = position;
			endIndex = (endIndex == MaxPoints - 1 ? 0 : endIndex + 1);
		}

		private void napDelete(int index) {
			// An index of -1 removes the oldest point, the one the vehicle has just reached.
			if (index == -1) {
				if (points[startIndex] == Vector2.zero) {
					return;
				}

				navLine[startIndex].ZeroPoints();
				navLine[startIndex].Draw3D();

				points[startIndex] = Vector2.zero;
				startIndex = (startIndex == MaxPoints - 1 ? 0 : startIndex + 1);
			} else {
				// Steps endIndex back (totalPoints - index) times; for example, with 5 points and
				// index 2, the 3 newest are cleared.
				int diff = totalPoints;
				for (int i = diff; i > index; i--) {
					endIndex = (endIndex == 0 ? MaxPoints - 1 : endIndex - 1);
					points[endIndex] = Vector3.zero;
					navLine[endIndex].ZeroPoints();
					navLine[endIndex].Draw3D();
				}
			}
		}

		private void napOver(bool over, int index) {
			Color targetColor = over ? new Color(0, 0, 0, 0.2f) : activeColor;
			int i = endIndex;
			int diff = totalPoints;
			
			// Walks back over the same tail range that napDelete would remove.
			for (int tIndex = diff; tIndex > index; tIndex--) {
				i = (i == 0 ? MaxPoints - 1 : i - 1);
				navLine[i].SetColor(targetColor);
			}
		}

		private void OnDestroy() {
			vehicle.OnSelected -= new Vehicle.SelectedHandler(selected);
			vehicle.OnNapCreate -= new Vehicle.NapCreateHandler(napAdd);
			vehicle.OnNapDelete -= new Vehicle.NapDeleteHandler(napDelete);
			vehicle.OnNapOver -= new Vehicle.NapOverHandler(napOver);
		}
	}
}
