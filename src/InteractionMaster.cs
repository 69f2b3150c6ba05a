/*
 * On each primary click, casts a ray from the centre of the assigned camera's view up to
 * maxInteractReachDistance. Based on the hit object's tag it sells flour, sells bread or tries a
 * farm upgrade. Hits with any other tag, and clicks that hit nothing in range, do nothing.
 */
using UnityEngine;

public class InteractionMaster : MonoBehaviour
{
    [SerializeField]
    private float maxInteractReachDistance;
    [SerializeField]
    private Camera cam;
    private Controls controls;

    private void Awake()
    {
        controls = new Controls();
        controls.Player.PrimaryClick.performed += ctx => OnClick();
    }

    private void OnEnable()
    {
        controls.Player.PrimaryClick.Enable();
    }

    private void OnDisable()
    {
        controls.Player.PrimaryClick.Disable();
    }

    private void OnClick()
    {
        // Integer division of the pixel sizes gives the screen centre, e.g. a 1920x1080 view gives
        // (960, 540).
        Vector3 center = new Vector3(cam.pixelWidth / 2, cam.pixelHeight / 2, 0);
        if (Physics.Raycast(cam.ScreenPointToRay(center), out RaycastHit hit, maxInteractReachDistance))
        {
            GameObject obj = hit.transform.gameObject;
            switch (obj.tag)
            {
                case "FlourSeller":
                    {
                        obj.GetComponent<SellFlour>().Sell();
                        break;
                    }
                case "BreadSeller":
                    {
                        obj.GetComponent<SellBread>().Sell();
                        break;
                    }
                case "FarmUpgrader":
                    {
                        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
                        FarmManager fm = gameController.GetComponent<FarmManager>();

                        // UpgradeFarm reports success as a bool; the particle effect on the object
                        // named "Farm upgrader" plays only when it returns true.
                        if (fm.UpgradeFarm())
                        {
                            GameObject.Find("Farm upgrader").GetComponent<FarmUpgradeParticles>().Particles();
                        }
                        break;
                    }
            }
        }
    }
}
