using System;

[Serializable]
public class FortuneSector
{
	public enum SectorType
	{
		Coins,
		Berserk,
		Repair,
		Revive
	}

	public SectorType sectorType;
	public int amount;
}
