/*
 * Closes the rating window on click: with isJustClose it is only hidden for reuse; otherwise it is
 * destroyed and later rebuilt from the prefab.
 */
using UnityEngine;

public class StarRate_BtnClose : MonoBehaviour {

    public bool isJustClose = false;

    void OnClick()
    {
        if (StarsRateController.Instance != null)
        {
            if (isJustClose)
            {
                StarsRateController.Instance.CloseRateWindow();
            }
            else
            {
                StarsRateController.Instance.DestroyRateWindow();
            }
        }
    }
}
