/*
 * Spins up to four wheel objects together around their local x axis at 360 degrees per second
 * while puedeGirar is on. While braking they spin backwards. puedeGirar is static and shared by
 * every instance, so one instance's girar or cancelGiro starts or stops them all. giroInverso
 * belongs to each instance.
 */
using UnityEngine;

public class rotacion_reloj : MonoBehaviour
{

    private float x;
    private float y;
    private float z;
    public static bool puedeGirar;
    public GameObject ruedaTD;
    public GameObject ruedaTI;
    public GameObject ruedaDD;
    public GameObject ruedaDI;
    private bool giroInverso;

    // Use this for initialization
    void Start()
    {
        x = gameObject.transform.localRotation.eulerAngles.x;
        // The wheels all take this object's y angle minus 270.
        y = gameObject.transform.localRotation.eulerAngles.y - 270;
        z = gameObject.transform.localRotation.eulerAngles.z;
        puedeGirar = false;
        giroInverso = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (puedeGirar)
        {
            if (giroInverso)
            {
                // x is never wrapped. At 60 frames per second each frame moves it by 6 degrees,
                // and Quaternion.Euler accepts angles beyond 360.
                x = x - 360 * Time.deltaTime;
            }
            else
            {
                x = x + 360 * Time.deltaTime;
            }

            // Each null check lets any wheel slot be left unassigned.
            if (null != ruedaTD)
            {
                ruedaTD.transform.localRotation = Quaternion.Euler(new Vector3(x, y, z));
            }
            if (null != ruedaTI)
            {
                ruedaTI.transform.localRotation = Quaternion.Euler(new Vector3(x, y, z));
            }
            if (null != ruedaDD)
            {
                ruedaDD.transform.localRotation = Quaternion.Euler(new Vector3(x, y, z));
            }
            if (null != ruedaDI)
            {
                ruedaDI.transform.localRotation = Quaternion.Euler(new Vector3(x, y, z));
            }
        }
    }

    public void girar()
    {
        puedeGirar = true;
    }

    public void cancelGiro()
    {
        puedeGirar = false;
    }

    public void frenar()
    {
        giroInverso = true;
        puedeGirar = true;
    }

    public void cancelFrenar()
    {
        giroInverso = false;
        // Releasing the brake also stops the spin, even if girar had been called.
        puedeGirar = false;
    }
}
