using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Fortune : MonoBehaviour
{
	const float spinTime = 4f;
	const int spinTurns = 3;

	public List<FortuneSector> sectors = new List<FortuneSector>();
	public Transform wheel;

	public bool canSpin;
	public bool isSpinning;
	public bool isDraging;

	public event Action OnSpinStarted;
	public event Action<int> OnSpinEnded;

	public void DoSpin()
	{
		if (isSpinning || isDraging || !canSpin) return;
		StartCoroutine(Spinning(Random.Range(0, sectors.Count)));
	}

	IEnumerator Spinning(int sectorNum)
	{
		isSpinning = true;
		if (OnSpinStarted != null) OnSpinStarted();

		float from = wheel.localEulerAngles.z;
		float to = -(spinTurns * 360f + sectorNum * 360f / sectors.Count);
		for (float t = 0f; t < spinTime; t += Time.deltaTime)
		{
			float r = 1f - t / spinTime;
			wheel.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(from, to, 1f - r * r * r));
			yield return null;
		}
		wheel.localEulerAngles = new Vector3(0f, 0f, to);

		FortuneSector sector = sectors[sectorNum];
		switch (sector.sectorType)
		{
			case FortuneSector.SectorType.Coins: Progress.game.currency += sector.amount; break;
			case FortuneSector.SectorType.Berserk: Progress.game.boostBerserk += sector.amount; break;
			case FortuneSector.SectorType.Repair: Progress.game.boostRepair += sector.amount; break;
			case FortuneSector.SectorType.Revive: Progress.game.boostRevive += sector.amount; break;
		}

		isSpinning = false;
		if (OnSpinEnded != null) OnSpinEnded(sectorNum);
	}
}
