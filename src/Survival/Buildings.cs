namespace Survival
{
	/// <summary>
	/// The kinds of building; each names its prefab under Resources/Buildings.
	/// </summary>
	public class Buildings
	{
		public enum BuildingType
		{
			Bonfire,
			Floor,
			Wall,
			WallWindow,
			WallDoor,
			Roof,
			Door,
			Pumpkin
		}
	}
}
