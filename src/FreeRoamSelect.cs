/*
 * Hides the cover of each map whose PurchasedMap pref is 1 and skips null slots; covers are never
 * shown again here.
 */
using UnityEngine;

public class FreeRoamSelect : MonoBehaviour {

    public GameObject[] purchaseCovers;

    void Start() {
        UpdateCovers();
    }
    public void UpdateCovers() {
        for (int i = 0; i < purchaseCovers.Length; i++) {
            if (PlayerPrefs.GetInt("PurchasedMap" + i) == 1 && purchaseCovers[i] != null) {
                purchaseCovers[i].SetActive(false);
            }
        }
    }

}
