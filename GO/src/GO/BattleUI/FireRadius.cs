/*
 * Draws a fire-range circle, and optionally a smaller no-fire circle, around each vehicle the
 * local player owns, and shows them only while that vehicle is selected. The Vehicle must sit on
 * the parent object, and Start removes this component for vehicles that are not owned. The circles
 * are built once and parented under Folders.Vectors, and LateUpdate moves them to follow the
 * vehicle. The inner circle is a child of the outer one, so it moves with it.
 */
using UnityEngine;
using Vectrosity;
using GO.BattleUI;

// FireLine cirlce around vehicles
namespace GO.BattleUI
{
	public class FireRadius : MonoBehaviour
	{
		public Material FireLineMaterial;
		public int FireLineSegments;
		public Material NoFireLineMaterial;
		public int NoFireLineSegments;

		// circle stroke width
		public int Width;

		private Vehicle vehicle;
		private VectorLine FireLine;
		private VectorLine noFireLine;
		private Transform FireLineTransform;
		private Transform _transform;
		private bool NoFireRad;

		private void Awake() {
			// Cached in Awake because Start and OnDestroy both depend on it.
			vehicle = transform.parent.GetComponent<Vehicle>();
		}

		void Start () {
			if (!vehicle.IsMine) {
				Destroy(this);
				return;
			}
			
			_transform = transform;
			vehicle.OnSelected += new Vehicle.SelectedHandler(selected);
			
			// The inner circle is drawn only when the no-fire radius is above 10 and it has more
			// than 2 segments.
			NoFireRad = (vehicle.Param.NoFireRadius > 10 && NoFireLineSegments > 2);

			// An odd segment count is rounded up to an even number of points; for example, 37
			// becomes 38.
			FireLine = new VectorLine("FireRadius-" + _transform.parent.name, new Vector3[(FireLineSegments % 2 == 0 ? FireLineSegments : FireLineSegments + 1)], FireLineMaterial, Width);
			FireLine.joins = Joins.Weld;
			FireLineTransform = FireLine.vectorObject.transform;
			// The outer circle is drawn 1 unit inside the fire radius, and the inner one 1.5 units
			// outside the no-fire radius.
			FireLine.MakeCircle(Vector3.zero, Vector3.up, vehicle.ammo.Param.FireRadius - 1);
			FireLine.Draw3D();
			FireLineTransform.parent = Folders.Vectors;
		
			if (NoFireRad) {
				noFireLine = new VectorLine("NoFireRadius", new Vector3[(NoFireLineSegments % 2 == 0 ? NoFireLineSegments : NoFireLineSegments + 1)], NoFireLineMaterial, Width);
				noFireLine.joins = Joins.Weld;
				noFireLine.MakeCircle(Vector3.zero, Vector3.up, vehicle.Param.NoFireRadius + 1.5f);
				noFireLine.Draw3D();
				noFireLine.vectorObject.transform.parent = FireLineTransform;
			}

			// disable circles for inactive
			selected(false);
		}

		private void LateUpdate() {
			FireLineTransform.position = _transform.position;
		}

		private void selected(bool selected) {
			FireLine.active = selected;
			if (NoFireRad) {
				noFireLine.active = selected;
			}

			// Disabling the component stops LateUpdate from following the vehicle while the
			// circles are hidden.
			enabled = selected;
		}

		private void OnDestroy() {
			vehicle.OnSelected -= new Vehicle.SelectedHandler(selected);
			// The circles live under Folders.Vectors, so they go with their vehicle here.
			if (FireLineTransform) Destroy(FireLineTransform.gameObject);
		}
	}
}
