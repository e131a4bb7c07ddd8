/*
 * Places avatars of leaderboard friends along the track at their score distances. Awake copies
 * FBLeaderboard.users, removes the player and orders the rest, destroying itself when not logged
 * in or when no users remain. A coroutine then checks, each frame, a point 50 units past the
 * camera's right edge and converts it with DistanceWithoutBonusAndLoop. When that distance reaches
 * the top user's score, it spawns that user's avatar, or skips the user if the score is already
 * more than 50 behind.
 */
using UnityEngine;
using System.Collections;
using Lorvizo.Social;
using System.Collections.Generic;

public class FBAvatarSpawner : MonoBehaviour
{
    LevelGenerator generator;
    List<FBUser> users = new List<FBUser>();

    public static FBAvatarSpawner Create()
    {
        GameObject go = new GameObject("FBAvatarSpawner");
        return go.AddComponent<FBAvatarSpawner>();
    }

    void Awake()
    {
        generator = FindObjectOfType<LevelGenerator>();
        if(!FBLeaderboard.IsUserLoggedIn || FBLeaderboard.users == null)
        {
            Destroy(gameObject);
            return;
        }

        users.AddRange(FBLeaderboard.users);

        //Remove player
        users.RemoveAll(u => u.userIsPlayer);

        //Sort users in score descending order
        users.Sort();
        // Sort uses FBUser's own ordering, and Reverse then flips it.
        users.Reverse();
        if(users.Count < 1) 
        {
            Destroy(gameObject);
            return;
        }

        StartCoroutine(UpdatePosition());
    }

    IEnumerator UpdatePosition()
    {
        float Position = 0;
        float realPosition = 0;
        while(users.Count > 0)
        {
            // Example: camera x 200, orthographicSize 10 and aspect 1.6 give 200 + 16 + 50 = 266.
            Position = generator.followCamera.transform.position.x + generator.followCamera.orthographicSize * generator.followCamera.aspect + 50;
            realPosition = LevelGenerator.DistanceWithoutBonusAndLoop(Position);
            if(realPosition >= users[0].score)
            {
                // Example: realPosition 300 with score 280 spawns (250 is not above 280), while
                // score 240 is skipped; the continue rechecks the next user in the same frame.
                if(realPosition - 50 > users[0].score)
                {
                    users.RemoveAt(0);
                    continue;
                }

                SpawnAvatar(users[0], Position);
                // The user is removed whether or not the raycast found ground.
                users.RemoveAt(0);
            }
            yield return null;
        }
    }

    void SpawnAvatar(FBUser user, float position)
    {
        // Casts straight down from y 5000, against the Ground layer only.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(position, 5000), -Vector2.up, float.MaxValue, 1 << LayerMask.NameToLayer("Ground"));
        if(hit.collider != null)
        {
            FBGameAvatar avatar = FBGameAvatar.CreateAvatar(user.imageSquare);
            // Places the avatar 13 units above the ground hit.
            avatar.transform.position = hit.point + (Vector2.up * 13);
        }
        else
        {
            Debug.Log("error spawning avatar for " + user.userID + " in " + position);
        }
    }
}
