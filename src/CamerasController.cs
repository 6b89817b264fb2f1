/*
 * Keeps one of three cameras active for the current vehicle. GlobalVars.nivel from 1 to 4 picks
 * the vehicle, and UIController.camionActivado switches to that vehicle's truck set instead.
 * changeCamera steps the index and refreshCamera applies it, so a change of level or truck flag
 * shows only at the next refresh. Levels outside 1 to 4 leave every camera as it was.
 */
using UnityEngine;

public class CamerasController : MonoBehaviour
{
    public GameObject[] cameraExcavadora;
    public GameObject[] cameraToro;
    public GameObject[] cameraHormigonera;
    public GameObject[] cameraDoomper;
    public GameObject[] cameraCE;
    public GameObject[] cameraCT;
    public GameObject[] cameraCH;
    public GameObject[] cameraCD;
    /// <summary>
    /// This is an index from 0 to 2 into whichever array is in use. All sets share it, so switching
    /// sets keeps the same view slot.
    /// </summary>
    private int cameraActual;
    // Start is called before the first frame update
    void Start()
    {
        cameraActual = 0;
        refreshCamera();
    }


    public void changeCamera()
    {
        // Cycles through 0, 1, 2, then back to 0.
        if (cameraActual< 2)
        {
            cameraActual++;
        }
        else
        {
            cameraActual = 0;
        }
        refreshCamera();
    }
    private void refreshCamera()
    {
        switch (GlobalVars.nivel)
        {
            case 1:
                // Aparcar sets this flag when the truck becomes drivable.
                if (!UIController.camionActivado)
                {
                    refreshExcavadora();

                }
                else
                {
                    refreshCamionExcavadora();
                }
                break;
            case 2:

                if (!UIController.camionActivado)
                {
                    refreshToro();
                }
                else
                {
                    refreshCamionToro();
                }
                break;
            case 3:

                if (!UIController.camionActivado)
                {
                    refreshHormigonera();
                }
                else
                {
                    refreshCamionHormigonera();
                }
                break;
            case 4:

                if (!UIController.camionActivado)
                {
                    refreshDoomper();
                }
                else
                {
                    refreshCamionDoomper();
                }
                break;
                
        }
        

    }
    /// <summary>
    /// Each refresh clears slots 0 to 2 before enabling the chosen one. Every array therefore needs
    /// at least three entries, and entries beyond the third are never touched.
    /// </summary>
    private void refreshExcavadora()
    {
        cameraExcavadora[0].SetActive(false);
        cameraExcavadora[1].SetActive(false);
        cameraExcavadora[2].SetActive(false);
        cameraExcavadora[cameraActual].SetActive(true);


    }

    private void refreshToro()
    {
        cameraToro[0].SetActive(false);
        cameraToro[1].SetActive(false);
        cameraToro[2].SetActive(false);
        cameraToro[cameraActual].SetActive(true);


    }
    private void refreshHormigonera()
    {
        cameraHormigonera[0].SetActive(false);
        cameraHormigonera[1].SetActive(false);
        cameraHormigonera[2].SetActive(false);
        cameraHormigonera[cameraActual].SetActive(true);


    }
    private void refreshDoomper()
    {
        cameraDoomper[0].SetActive(false);
        cameraDoomper[1].SetActive(false);
        cameraDoomper[2].SetActive(false);
        cameraDoomper[cameraActual].SetActive(true);


    }
    /// <summary>
    /// The truck sets mirror the vehicle sets: CE, CT, CH and CD follow levels 1 to 4 in the same
    /// order.
    /// </summary>
    private void refreshCamionExcavadora()
    {
        cameraCE[0].SetActive(false);
        cameraCE[1].SetActive(false);
        cameraCE[2].SetActive(false);
        cameraCE[cameraActual].SetActive(true);


    }

    private void refreshCamionToro()
    {
        cameraCT[0].SetActive(false);
        cameraCT[1].SetActive(false);
        cameraCT[2].SetActive(false);
        cameraCT[cameraActual].SetActive(true);


    }
    private void refreshCamionHormigonera()
    {
        cameraCH[0].SetActive(false);
        cameraCH[1].SetActive(false);
        cameraCH[2].SetActive(false);
        cameraCH[cameraActual].SetActive(true);


    }
    private void refreshCamionDoomper()
    {
        cameraCD[0].SetActive(false);
        cameraCD[1].SetActive(false);
        cameraCD[2].SetActive(false);
        cameraCD[cameraActual].SetActive(true);


    }
}
