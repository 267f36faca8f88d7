/*
 * Spawns cost coins one at a time at this transform, each flying to the same target, spaced by
 * speedCoinRespown seconds in a coroutine. Only the coin at index cost/2 plays the end effect:
 * cost 10 gives index 5.
 */
using System.Collections;
using UnityEngine;

public class coinEffects : MonoBehaviour
{
	public int cost = 10;
    public GameObject coin;
    public float speedCoinRespown = 0.1f;

    public void startCoinEffect(Vector3 position)
    {
	    StartCoroutine(coinRespawn(position));
    }

    IEnumerator coinRespawn(Vector3 targetPosition)
    {
	    var middleIndex = cost/2;
        for (var i = 0; i < cost; i++)
        {
            var spawnedcoin = Instantiate(coin, transform.position, Quaternion.identity);
            bool playEffect = i == middleIndex;
            spawnedcoin.GetComponent<coin>().getTarget(targetPosition,transform,playEffect);
            yield return new WaitForSeconds(speedCoinRespown);
        }
    }
}
