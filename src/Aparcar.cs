/*
 * Swaps a static truck for a drivable one when this object enters the trigger named Posar. It ends
 * the level once this object has stayed in the PuntoFin trigger for enough physics steps, and it
 * reports both events through static UIController fields.
 */
using UnityEngine;

public class Aparcar : MonoBehaviour
{
    public GameObject camion;
    public GameObject camionEstatico;
    // Start is called before the first frame update
    void Start()
    {
        camionEstatico.SetActive(true);
        camion.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
       
    }
   void OnTriggerEnter(Collider other)
   {
        if (other.name == "Posar")
        {
            if (GlobalVars.vib)
            {
                Vibration.Vibrate(200);
            }
            gameObject.SetActive(false);
            camionEstatico.SetActive(false);
            camion.SetActive(true);
            UIController.camionActivado =true;
        }
   }
    void OnTriggerExit(Collider other)
    {
    }
    /// <summary>
    /// The shared counter rises once per stay call and is not reset on exit. Completion therefore
    /// comes on the call that finds it already at 100.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.name == "PuntoFin")
        {
            if (UIController.contadorTrigger >= 100)
            {
                if (GlobalVars.vib)
                {
                    Vibration.Vibrate(200);
                }
                camion.SetActive(true);
                gameObject.SetActive(false);
                UIController.contadorTrigger = 0;
                UIController.Terminado = true;
            }
            else
            {
                UIController.contadorTrigger++;
            }
            
        }
    }
}
