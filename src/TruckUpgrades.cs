using System.Collections.Generic;

/// <summary>
/// The saved record of one owned truck: GetTruckParts keeps a List of them in PlayerPrefs "Trucks"
/// through BinaryFormatter, so it and its nested types are serializable. Part fields are indexes
/// into GetTruckParts' arrays, 0 being stock.
/// </summary>
[System.Serializable]
public class TruckUpgrades {

	public int vehicleType;
	public int suspension;
	public int tires;
	public int rims;
	public int engine;
	public int bodyKit;
	public int beeds;
	public int lockedDiffs;
	// Null in older saves; GetParts and EditVehicle create them when needed.
	public int[] alternateMeshes;
	public List<installedPart> installedParts;
	// A new truck is shown at once, so it starts in glossy white with white rims.
	public myColor vehicleColor = new myColor (1, 1, 1, 0);
	public myColor rimColor = new myColor (1, 1, 1, 0);

	[System.Serializable]
	public class installedPart {
		public int type;
		public int part;

		public installedPart (int type, int part) {
			this.type = type;
			this.part = part;
		}
	}

	// t is the paint type: 0 gloss, 1 matte, 2 metallic.
	[System.Serializable]
	public class myColor {
		public float r, g, b;
		public int t;

		public myColor (float r, float g, float b, int t) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.t = t;
		}
	}
}
