/*
 * These tests drive AppController the same way the example host does. The constructor resets the
 * shared static state: XR device, gyro, video-end flag and the analytics listener. It then loads
 * EntradaGTN, so every test starts on a freshly built scene. Each test calls AppController
 * methods, runs frames with Cuadros, and checks the active scene, the history, the buttons, the
 * rotation, XR and the recorded events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Xunit;
using static Reproductor;

// Los trabajos de AppController como los une el host de ejemplo; una sola clase, así no corren en paralelo.
public class TrabajosTests {
    /// <summary>
    /// Each entry is an event name and its label joined by a space.
    /// </summary>
    List<string> eventos = new List<string>();

    public TrabajosTests() {
        XRSettings.LoadDeviceByName("");
        Input.gyro.attitude = Quaternion.identity;
        finVideo = false;
        // The listener is installed before Iniciar, so the entry scene's event is recorded.
        // EntrarEnUnaEscena expects exactly that one event.
        Analytics.recibido = (evento, datos) => eventos.Add(evento + " " + datos["etiqueta"]);
        Iniciar();
    }

    /// <summary>
    /// True only when the VR button is shown and the normal one is hidden.
    /// </summary>
    static bool BotonVR => app.btnVR.gameObject.activeSelf && !app.btnNormal.gameObject.activeSelf;
    static string Historia => string.Join(",", AppController.escenas.ToArray());
    static Touch Toque(TouchPhase fase) => new Touch { phase = fase, deltaPosition = new Vector2 { x = 50 } };

    [Fact]
    public void EntrarEnUnaEscena() {
        Assert.True(Input.gyro.enabled);
        Assert.True(BotonVR);
        Assert.Equal("EntradaGTN", Historia);
        Assert.Equal(new[] { "escena-EntradaGTN vr-mode:false" }, eventos);
    }

    [Fact]
    public void CambiarEscenaLaApilaYEntradaGTNEmpiezaOtraHistoria() {
        app.CambiarEscena("Museo");
        Assert.Equal("Museo", SceneManager.GetActiveScene().name);
        Assert.Equal("EntradaGTN,Museo", Historia);
        app.CambiarEscena("EntradaGTN");
        Assert.Equal("EntradaGTN", Historia);
    }

    [Fact]
    public void RegresarCargaLaAnteriorYConUnaEntradaNoHaceNada() {
        app.CambiarEscena("Museo");
        app.CambiarEscena("Sala");
        app.Regresar();
        Assert.Equal("Museo", SceneManager.GetActiveScene().name);
        Assert.Equal("EntradaGTN,Museo", Historia);
        app.Regresar();
        app.Regresar();
        Assert.Equal("EntradaGTN", Historia);
    }

    [Fact]
    public void MirarAlrededorSoloConUnDedoQueSeMueve() {
        Input.gyro.attitude = Quaternion.Euler(10, 20, 0);
        Input.touches = new[] { Toque(TouchPhase.Moved) };
        Cuadros(0.1f);
        // The expected value says that a 50-unit drag turns yaw by −10 degrees. That yaw is
        // applied on top of the gyro attitude.
        var esperada = Quaternion.Euler(0, -10, 0) * Quaternion.Euler(90, 0, 0) * Input.gyro.attitude * Quaternion.Euler(0, 0, 180);
        Assert.Equal(esperada, app.transform.localRotation);
        // Two fingers, or one finger that does not move, must leave the rotation unchanged.
        Input.touches = new[] { Toque(TouchPhase.Moved), Toque(TouchPhase.Moved) };
        Cuadros(0.1f);
        Input.touches = new[] { Toque(TouchPhase.Stationary) };
        Cuadros(0.1f);
        Assert.Equal(esperada, app.transform.localRotation);
    }

    [Fact]
    public void ModoVRRecargaLaEscenaSinApilarlaYDejaLaRotacion() {
        app.CambiarEscena("Museo");
        app.ModoVR();
        Cuadros(0.1f);
        Input.touches = new[] { Toque(TouchPhase.Moved) };
        Cuadros(0.1f);
        // In VR mode, a drag must not rotate the rig.
        Assert.Equal(Quaternion.identity, app.transform.localRotation);
        Assert.True(XRSettings.enabled);
        Assert.True(!app.btnVR.gameObject.activeSelf && app.btnNormal.gameObject.activeSelf);
        // Going into VR reloads Museo without adding it to the history again.
        Assert.Equal("EntradaGTN,Museo", Historia);
    }

    [Fact]
    public void ModoNormalApagaXRYRestableceLaCamaraEstereo() {
        app.ModoVR();
        Cuadros(0.1f);
        // The transform of the camera built for the VR scene is captured before ModoNormal. The
        // asserts then check that this same object was reset.
        var pose = camara.transform;
        pose.localPosition = new Vector3 { x = 1 };
        pose.localRotation = Quaternion.Euler(0, 30, 0);
        app.ModoNormal();
        Cuadros(0.1f);
        Assert.False(XRSettings.enabled);
        Assert.True(BotonVR);
        Assert.Equal(Vector3.zero, pose.localPosition);
        Assert.Equal(Quaternion.identity, pose.localRotation);
    }

    [Fact]
    public void VideoSeCierraSoloAlTerminarTrasUnSegundo() {
        app.ReproducirVideo(video);
        // Even 1.5 s is not enough to close the video while the end has not been signalled. A
        // natural end sends no event, so only the entry event remains.
        Cuadros(1.5f);
        Assert.True(video.gameObject.activeSelf);
        finVideo = true;
        Cuadros(0.1f);
        Assert.False(video.gameObject.activeSelf);
        Assert.Single(eventos);
    }

    [Fact]
    public void SegundoToqueDelVideoLoCierraCancelaLaEsperaYEnviaElEvento() {
        app.ReproducirVideo(video);
        Cuadros(0.5f);
        app.ReproducirVideo(video);
        Assert.False(video.gameObject.activeSelf);
        Assert.Equal("escena-video-EntradaGTN vr-mode:false", eventos[1]);
        app.ReproducirVideo(video);
        // 0.6 s plus 0.1 s is 0.7 s, under one second since the third call. The panel stays open
        // even though the video has ended. Counting from the first call it would be 1.2 s, so this
        // shows that the earlier wait was cancelled.
        Cuadros(0.6f);
        finVideo = true;
        Cuadros(0.1f);
        Assert.True(video.gameObject.activeSelf);
    }

    [Fact]
    public void SalirCierraLaAplicacion() {
        var salio = false;
        // Application.quitting is static, so handlers added here build up across tests.
        Application.quitting += () => salio = true;
        app.Salir();
        Assert.True(salio);
    }
}
