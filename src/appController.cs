using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Clase principal con los métodos llamados por los scripts de la escena.
/// </summary>
public class AppController : MonoBehaviour {

    /// <summary>
    /// Rate at which device motion affects rendered image. Influences drag speed.
    /// Baking this directly into a device specific delta-degrees-per-pixel multiplier is too device coupled, so we use an ad-hoc value.
    /// </summary>
    private const float DRAG_RATE = 0.2f;
    private float dragYawDegrees = 0;
    public Button btnVR;
    public Button btnNormal;
    public bool vrmode;
    public static ArrayList escenas = null;

    /// <summary>
    /// El reproductor del video actual, puede ser nulo si no hay algún video en reproduccion
    /// </summary>
    private VideoPlayer playerActual;

    /// <summary>
    /// Controlador para detener el video, esto es necesario debido a que el objeto Player toma 1 segundo para iniciar el video 
    /// </summary>
    private bool detenerVideo = false;

    private string dispositivo = "cardboard"; // Puede ser "Cardboard" or "DaydreamVR"

    /// <summary>
    /// Inicializador.
    /// </summary>
    private void Start() {
        // Habilitar el Giroscopio
        #pragma warning disable CS0618 // Type or member is obsolete
        Input.gyro.enabled = true;
        #pragma warning restore CS0618 // Type or member is obsolete

        // Activar boton para regresar a modo VR
        if (string.Compare(XRSettings.loadedDeviceName, dispositivo, true) != 0) {
            btnNormal.gameObject.SetActive(false);
            btnVR.gameObject.SetActive(true);
        } else {
            btnNormal.gameObject.SetActive(true);
            btnVR.gameObject.SetActive(false);
        }

        // Guardar eventos de navegación
        string escena = SceneManager.GetActiveScene().name;
        AppAnalytics.enviar_evento(this, "escena-" + escena, "vr-mode:" + (vrmode ? "true" : "false"));

        // Guardar en una pila la escena principal
        if (escenas == null || escena == "EntradaGTN") {
            escenas = new ArrayList();
        }
        // Mode switches reload the same scene, so a name equal to the top entry is not pushed
        // twice.
        if (escenas.Count > 0) {
            var anterior = (string)escenas[escenas.Count - 1];
            if (anterior != escena) {
                escenas.Add(escena);
            }
        } else {
            escenas.Add(escena);
        }
        Debug.Log("Escenas cargadas: " + escenas.Count);
    }


    /// <summary>
    /// Verficar controles de la app asi como los del objeto video
    /// </summary>
    private void Update(){
        // Verificar que el video no se ha detenido
        if (playerActual != null && playerActual.isPlaying == false && detenerVideo == true) {
            playerActual.gameObject.SetActive(false);
            playerActual = null;
            detenerVideo = false;
        }

        // Verificar modo VR
        if (XRSettings.enabled) {
            return;
        }

        VerificarDrag();
        // Aquí se hace la rotación del dispositivo
        transform.localRotation = Quaternion.Euler(0f, -dragYawDegrees, 0f) *
            Quaternion.Euler(90f, 0f, 0f) * Input.gyro.attitude * Quaternion.Euler(0f, 0f, 180f);
    }

    /// <summary>
    /// Verifica si el usuario dio un gesto swipe en la pantalla.
    /// Esto es con el objetivo de poder rotar la vista de forma horizontal, 
    /// debido a que algunos celulares no tienen un gyroscopio para realizar
    /// esta acción.
    /// </summary>
    private void VerificarDrag() {
        // Only one finger drags; multi-touch is ignored.
        if (Input.touchCount != 1) {
            return;
        }
        var touch = Input.GetTouch(0);
        if (touch.phase != TouchPhase.Moved) {
            return;
        }
        // For example, a 50 pixel drag turns the view by 10 degrees.
        dragYawDegrees += touch.deltaPosition.x * DRAG_RATE;
    }

    // Cambiar a modo VR
    public void ModoVR() {
        StartCoroutine("VistaVR");
    }

    // Cambiar a modo Normal
    public void ModoNormal() {
        StartCoroutine("VistaNormal");
    }

    /// <summary>
    /// Carga la vista VR
    /// </summary>
    private IEnumerator VistaVR() {
        if (string.Compare(XRSettings.loadedDeviceName, dispositivo, true) != 0) {
            XRSettings.LoadDeviceByName(dispositivo);
            // The device load takes effect on the next frame, so XR is enabled after waiting one.
            yield return null;
        }
        XRSettings.enabled = true;
        // Reloading the scene reruns Start, which resets the buttons; the history is not pushed
        // again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Carga la vista normal
    /// </summary>
    IEnumerator VistaNormal() {
        XRSettings.LoadDeviceByName("");
        yield return null;
        // Undoes the pose left on the stereo cameras.
        ResetearCamaras();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Resetea las camaras para no modificar la perspectiva de la vista normal
    /// </summary>
    private void ResetearCamaras() {
        for (var i = 0; i < Camera.allCameras.Length; i++) {
            var c = Camera.allCameras[i];
            if (c.enabled && c.stereoTargetEye != StereoTargetEyeMask.None) {
                c.transform.localPosition = Vector3.zero;
                c.transform.localRotation = Quaternion.identity;
            }
        }
        Camera.main.ResetAspect();
    }

    /// <summary>
    /// Carga una escena nueva
    /// </summary>
    public void CambiarEscena(string escena) {
        SceneManager.LoadScene(escena);
    }

    public void Regresar() {
        // With one entry or none there is nowhere to go back to, so nothing happens.
        if (escenas.Count > 1) {
            // Two entries are removed because the loaded scene's Start pushes itself again. For
            // example, [A, B, C] becomes [A], and loading B leaves [A, B].
            var lastScene = (string)escenas[escenas.Count - 2];
            escenas.RemoveAt(escenas.Count - 1); // Eliminar la ultima escena de la pila
            escenas.RemoveAt(escenas.Count - 1); // Eliminar la ultima escena de la pila
            CambiarEscena(lastScene);
        }
    }

    // Salir de la aplicación
    public void Salir() {
        Debug.Log("Salir");
        Application.Quit();
    }

    /// <summary>
    /// Reproducir video
    /// </summary>
    public void ReproducirVideo(VideoPlayer player) {
        if (player.gameObject.activeSelf == false) {
            playerActual = player;
            playerActual.gameObject.SetActive(true);
            StartCoroutine("DetenerVideoC");
        } else {
            // A second press closes the panel. It cancels the pending wait and clears the flag so
            // Update does not act on a player already closed.
            StopCoroutine("DetenerVideoC");
            playerActual = null;
            player.gameObject.SetActive(false);
            detenerVideo = false;

            // Guardar estadisticas de video
            string escena = SceneManager.GetActiveScene().name;
            AppAnalytics.enviar_evento(this, "escena-video-" + escena, "vr-mode:" + (vrmode ? "true" : "false"));
        }
    }

    /// <summary>
    /// Co-rutina para validar si se debe detener un video, debido a que
    /// el objeto reproductor de video toma 1 segundo en iniciar el contenido, por esto
    /// se espera a que la escena se este reproduciendo para poder ser detenida.
    /// </summary>
    private IEnumerator DetenerVideoC() {
        yield return new WaitForSeconds(1);
        detenerVideo = true;
    }
}
