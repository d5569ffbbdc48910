/*
 * Spawns a pet at the player, adds a minimap icon for it and sends it toward the bomb after 2
 * seconds. A coroutine checks distances every interval: it pauses the pet when the player falls
 * behind and resumes it when the player catches up. The loop ends once the pet is within
 * stopDistanceBeforeTarget of the bomb.
 */
using System.Collections;
using UnityEngine;

public class PetManager : MonoBehaviour
{
    [SerializeField]
    private GameObject petPrefab;
    [SerializeField]
    private float stopDistanceFromPlayer;
    [SerializeField]
    private float stopDistanceBeforeTarget;

    [SerializeField]
    private Sprite petIcon;
    [SerializeField]
    private Color petIconClr;

    private FPSPlayer player;
    private Bomb bomb;

    private GameObject pet;
    private PetController petController;

    private bool petReachedTarget;
    private bool petStopped;

    private bl_MiniMap miniMap;
    private bl_MiniMapItem miniMapPetItem;

    private void Awake()
    {
        // Fetched in Awake so the minimap is ready when Start calls SpawnPet.
        miniMap = bl_MiniMapUtils.GetMiniMap(0);
    }

    private void Start()
    {
        player = FindObjectOfType<FPSPlayer>();
        bomb = FindObjectOfType<Bomb>();

        SpawnPet();
        petController.GoToPosition(bomb.body.transform.position, 2f);

        StartCoroutine(CheckPetDistanceCo(0.5f));
    }

    private void SpawnPet()
    {
        pet = Instantiate(petPrefab, player.transform.position, Quaternion.identity);
        petController = pet.GetComponent<PetController>();

        // Init pet mini map
        bl_MMItemInfo info = new bl_MMItemInfo(pet.transform);
        info.Size = 20;
        info.Color = petIconClr;
        info.Sprite = petIcon;
        info.Effect = ItemEffect.None;
        miniMapPetItem = miniMap.CreateNewItem(info);
        miniMapPetItem.OffScreenSize = 20;
    }
    private IEnumerator CheckPetDistanceCo(float checkInterval)
    {
        while (!petReachedTarget)
        {
            yield return new WaitForSeconds(checkInterval);

            // Ends the checks if the pet has been destroyed.
            if (pet == null)
                yield break;

            // With stopDistanceFromPlayer 10, a distance of 12 stops the pet once, and petStopped
            // keeps the stop from being sent again. A later distance of 8 resumes the pet toward
            // the bomb with no delay.
            if (Vector3.Distance(pet.transform.position, player.transform.position) >= stopDistanceFromPlayer)
            {
                if (!petStopped)
                {
                    petController.StopMovement();
                    petStopped = true;
                }
            }
            else if (petStopped)
            {
                petController.GoToPosition(bomb.body.transform.position);
                petStopped = false;
            }

            // Checked after the player-distance step, so arrival stops the pet even on a tick that
            // just resumed it, and it ends the loop.
            if (Vector3.Distance(pet.transform.position, bomb.body.transform.position) <= stopDistanceBeforeTarget)
            {
                petController.StopMovement();
                petReachedTarget = true;
            }
        }
    }
}
