using UnityEngine;

// a coin, candy or booster on the track: the car or the player touching it collects it
public class CollectibleItem : MonoBehaviour
{
    public enum Type
    {
        Coins,
        EnemyCoins,
        RefreshHealth,
        Berserker,
        Candy,
        TripleRocket,
        Flaffy
    }

    public Type objectType;
    public int amount = 1;

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (!coll.CompareTag("CarMain") && !coll.CompareTag("Player"))
            return;

        gameObject.SetActive(false);
        RaceLogic.Collect(objectType, amount);
    }
}
