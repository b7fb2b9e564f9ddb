/*
 * Runs a singleton TCP host on port 50010 and shows the host's IPv4 address as a QR code so a
 * phone controller can connect. A client is accepted once, on a background callback. That callback
 * only sets fields (connected, close, networkStream), and Update acts on them on the main thread.
 * Each Update fills RemoteInput in one of two ways: from mouse and keyboard while no client is
 * connected, or from 41-byte packets read off the stream. It then derives the TouchDown and
 * TouchUp edges and feeds the stick into the "Horizontal" and "Vertical" CrossPlatformInput
 * virtual axes.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.VR;
using UnityStandardAssets.CrossPlatformInput;

public class SVControlHost : MonoBehaviour {

    private const bool TEST_CONTROLLER = false;

    /// <summary>
    /// These virtual axes are registered under the standard axis names, so scripts that read
    /// "Horizontal" or "Vertical" through CrossPlatformInputManager receive the values set at the
    /// end of Update.
    /// </summary>
    private CrossPlatformInputManager.VirtualAxis horizontalAxis;
    private CrossPlatformInputManager.VirtualAxis verticalAxis;

    TcpListener listener;
    static SVControlHost instance;
    public static SVControlHost Instance {
        get {
            return instance;
        }
    }

    void Start() {
        if (instance) {
            // Destroy waits for the end of the frame; until then this copy must not Update.
            enabled = false;
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        horizontalAxis = new CrossPlatformInputManager.VirtualAxis("Horizontal");
        verticalAxis = new CrossPlatformInputManager.VirtualAxis("Vertical");

        CrossPlatformInputManager.RegisterVirtualAxis(horizontalAxis);
        CrossPlatformInputManager.RegisterVirtualAxis(verticalAxis);

        if (string.IsNullOrEmpty(VRSettings.loadedDeviceName)){
        }
        // A listener is created and the QR code is redrawn for every IPv4 address, so with several
        // IPv4 interfaces the last address in the list is the one listened on and shown.
        string strHostName = System.Net.Dns.GetHostName();
        IPHostEntry iphostentry = System.Net.Dns.GetHostEntry(strHostName);
        foreach (IPAddress ipaddress in iphostentry.AddressList) {
            if (ipaddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)  {
                listener = new TcpListener(ipaddress, 50010);
                SVUIQRCodeShower.Instance.ShowQRCode(ipaddress.ToString());
            }
        }

        listener.Start();
        // Only one accept is started, and the callback does not begin another, so a single client
        // is taken.
        listener.BeginAcceptTcpClient(new AsyncCallback(DoAcceptTcpClientCallback), listener);
    }

    private void OnDestroy() {
        if (listener != null) {
            listener.Stop();
        }
    }

    public bool Connected {
        get {
            return connected;
        }
    }

    private bool connected;
    private bool lastTouch;

    private void Update() {
        // Fallback when no client is connected: mouse X turns Magnetic at 60 per unit per second,
        // clamped to ±180. For example, X = 1 over a 0.02 s frame adds 1.2. Mouse Y moves
        // Acceleration.y at 3 per second within ±2.2.
        if (!connected) {
            Vector2 input = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
            RemoteInput.Magnetic = Mathf.Clamp(RemoteInput.Magnetic + input.x * 60 * Time.deltaTime, -180, 180);
            RemoteInput.Acceleration = new Vector3(0, Mathf.Clamp(RemoteInput.Acceleration.y - input.y * 3 * Time.deltaTime, -2.2f, 2.2f), 0);

            RemoteInput.Touch = Input.GetMouseButton(0);

            RemoteInput.Position = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            // Any keyboard stick input counts as a touch, so the dead-zone checks below can pass
            // without a mouse click.
            if (RemoteInput.Position.magnitude > 0) RemoteInput.Touch = true;
        }

        // close is set by the accept callback; the QR panel is closed here so the UI call happens
        // inside Update instead of in the callback.
        if (close) {
            close = false;
            CancelQRCode();
        }
        // Packets are decoded before the edge checks, so TouchDown and TouchUp compare against the
        // newest packet. If several packets arrive in one frame, only the last touch state is
        // seen.
        RefreshData();
        RemoteInput.TouchDown = !lastTouch && RemoteInput.Touch;
        RemoteInput.TouchUp = lastTouch && !RemoteInput.Touch;
        lastTouch = RemoteInput.Touch;

        // Vertical snaps to ±1 once |y| ≥ 0.3, and horizontal passes its raw value once |x| > 0.2;
        // both need Touch. Example: (0.5, 0.6) gives h = 0.5 and v = 1, then v is cleared below.
        // (0.1, -0.4) gives h = 0 and v = -1.
        int v = (RemoteInput.Touch && Mathf.Abs(RemoteInput.Position.y) >= 0.3f) ? (RemoteInput.Position.y > 0 ? 1 : -1) : 0;
        float h = (RemoteInput.Touch && Mathf.Abs(RemoteInput.Position.x) > 0.2f) ? RemoteInput.Position.x : 0;
        // Cancle vertical axis when there is a horizontal input
        if (h != 0) v = 0;
        verticalAxis.Update(v);
        horizontalAxis.Update(h);
    }

    void CancelQRCode() {
		SVUIQRCodeShower.Instance.Close();
    }

    /// <summary>
    /// Invoked by the listener, outside Update. Setting connected turns off the mouse fallback.
    /// networkStream is assigned last, and RefreshData does nothing until it is non-null.
    /// </summary>
    public void DoAcceptTcpClientCallback(IAsyncResult ar) {
        TcpListener listener = (TcpListener)ar.AsyncState;
        // OnDestroy stops the listener, which still completes the pending accept with either error.
        try { client = listener.EndAcceptTcpClient(ar); } catch (Exception e) when (e is ObjectDisposedException || e is SocketException) { return; }
        connected = true;
        close = true;
        networkStream = client.GetStream();
    }

    /// <summary>
    /// Appends the bytes from a finished read to receivedBytes, then starts the next read into a
    /// fresh buffer. A zero-byte read ends the chain.
    /// </summary>
    public void DoReadStream(IAsyncResult ar) {
        var data = ar.AsyncState as NetworkStream;
        var bytesRead = data.EndRead(ar);
        for (int i = 0; i < bytesRead; ++i) {
            receivedBytes.Enqueue(buffer[i]);
        }
        data.Flush();
        buffer = new byte[BUFFER_SIZE];
        if (bytesRead > 0)
            client.GetStream().BeginRead(buffer, 0, buffer.Length, new AsyncCallback(DoReadStream), client.GetStream());
    }

    /// <summary>
    /// Carries incomplete packets across frames; fewer than 41 leftover bytes wait here until the
    /// rest arrives.
    /// </summary>
    Queue<byte> receivedBytes = new Queue<byte>();
    const int BUFFER_SIZE = 10240;
    byte[] buffer = new byte[BUFFER_SIZE];

    StreamReader stream;
    TcpClient client;

    bool close;

    NetworkStream networkStream;

    /// <summary>
    /// Drains every available byte one at a time, then decodes each complete 41-byte packet in
    /// order, so later packets overwrite earlier ones. Layout: byte 0 is touch; floats at 1 and 5
    /// are the position; 9–17 are acceleration; 21–33 are the quaternion x, y, z, w; 37 is
    /// magnetic. BitConverter reads the floats in this machine's byte order.
    /// </summary>
    void RefreshData() {
        if (networkStream == null) return;

        while (networkStream.DataAvailable) {
            receivedBytes.Enqueue((byte)networkStream.ReadByte());
        }
        while (receivedBytes.Count >= 41) {
            byte[] data = new byte[41];
            for (int i = 0; i < 41; ++i) {
                data[i] = receivedBytes.Dequeue();
            }
            RemoteInput.Touch = BitConverter.ToBoolean(data, 0);
            // Maps the sent 0..1 range to -1..1. For example, 0.75 becomes (0.75 − 0.5) × 2 = 0.5,
            // and 0 becomes -1.
            RemoteInput.Position = new Vector2(BitConverter.ToSingle(data, 1) - 0.5f, BitConverter.ToSingle(data, 5) - 0.5f) * 2;
            RemoteInput.Acceleration = new Vector3(BitConverter.ToSingle(data, 9), BitConverter.ToSingle(data, 13), BitConverter.ToSingle(data, 17));
            RemoteInput.GyroAttitude = new Quaternion(BitConverter.ToSingle(data, 21), BitConverter.ToSingle(data, 25), BitConverter.ToSingle(data, 29), BitConverter.ToSingle(data, 33));
            RemoteInput.Magnetic = BitConverter.ToSingle(data, 37);
        }
    }
}
