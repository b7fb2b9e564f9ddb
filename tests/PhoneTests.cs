/*
 * Exercises the phone remote-control path in the Dragon scene. The host shows its address as a QR
 * code; the test reads that code back from the sprite's pixels, connects a TCP client to it and
 * writes raw input packets, then checks what RemoteInput and the cross-platform axes report. Other
 * tests drive the same inputs with typed commands and no phone. They also check the virtual wand,
 * the gaze pointer and the camera calibrator, by recording the pointer events the start button
 * receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using ZXing;
using ZXing.Common;

public class PhoneTests : Play
{
    public PhoneTests() : base(Scenes.Dragon)
    {
        // These are static, so resetting them here gives every test the same starting magnetic,
        // acceleration and attitude values, whatever an earlier test left behind.
        RemoteInput.Magnetic = 0;
        RemoteInput.Acceleration = Vector3.zero;
        RemoteInput.GyroAttitude = Quaternion.identity;
    }

    /// <summary>Records the pointer events a handler gets.</summary>
    public class Recorder : MonoBehaviour, IPointerOverHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public List<string> events = new List<string>();
        /// <summary>
        /// Since &amp;&amp; binds tighter than ||, a repeat of the previous entry is dropped only
        /// for "over" and "drag"; so over, over, down records as over, down. Every other event is
        /// always recorded. On an empty list LastOrDefault is null, so the first event is always
        /// kept.
        /// </summary>
        void Add(string e) { if (events.LastOrDefault() != e || e != "over" && e != "drag") events.Add(e); }
        public void OnPointerOver(PointerEventData d) => Add("over");
        public void OnPointerEnter(PointerEventData d) => Add("enter");
        public void OnPointerExit(PointerEventData d) => Add("exit");
        public void OnPointerDown(PointerEventData d) => Add("down");
        public void OnPointerUp(PointerEventData d) => Add("up");
        public void OnBeginDrag(PointerEventData d) => Add("begin");
        public void OnDrag(PointerEventData d) => Add("drag");
        public void OnEndDrag(PointerEventData d) => Add("end");
    }

    /// <summary>
    /// Builds a Gray8 buffer from the red channel alone, with pixel (x, y) at offset y * width + x,
    /// then lets ZXing binarise and decode it.
    /// </summary>
    static string QRText()
    {
        var t = One<SVUIQRCodeShower>().image.sprite.texture;
        var gray = new byte[t.width * t.height];
        for (int x = 0; x < t.width; x++)
            for (int y = 0; y < t.height; y++) gray[y * t.width + x] = (byte)(t.GetPixel(x, y).r * 255);
        var source = new RGBLuminanceSource(gray, t.width, t.height, RGBLuminanceSource.BitmapFormat.Gray8);
        return new ZXing.QrCode.QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text;
    }

    /// <summary>
    /// Returns the client even if the host never reports Connected within the 200 steps; the
    /// caller's later asserts catch that.
    /// </summary>
    static TcpClient Connect()
    {
        var address = IPAddress.Parse(QRText());
        Assert.True(IPAddress.IsLoopback(address), "phone tests run where loopback is the only address");
        var phone = new TcpClient();
        phone.Connect(address, 50010);
        // Each step advances game time by 0.02 s and also sleeps 5 ms of real time, because typed
        // waits run without real-time pacing and the socket needs real time to progress.
        for (int i = 0; i < 200 && !SVControlHost.Instance.Connected; i++) { Run("wait 0.02"); System.Threading.Thread.Sleep(5); }
        return phone;
    }

    /// <summary>
    /// The packet is a touch byte followed by ten floats in BitConverter's byte order: x, y,
    /// acceleration 1, 2, 3, four values the tests never check, then magnetic. That makes 1 + 10 ×
    /// 4 = 41 bytes, which is why the tests write 41 bytes or split the packet at 20.
    /// </summary>
    static byte[] Packet(bool touch, float x, float y, float magnetic)
    {
        var floats = new[] { x, y, 1, 2, 3, 0, 0, 0, 1, magnetic };
        return new[] { (byte)(touch ? 1 : 0) }.Concat(floats.SelectMany(BitConverter.GetBytes)).ToArray();
    }

    /// <summary>
    /// Gives up silently after 200 steps of 0.02 s, leaving the next assert to fail.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++) { Run("wait 0.02"); System.Threading.Thread.Sleep(5); }
    }

    [Fact]
    public void HostListensShowsItsAddressAsAQRCodeClosedWhenAPhoneConnects()
    {
        Run("wait 0.1");
        var expected = Dns.GetHostEntry(Dns.GetHostName()).AddressList.Last(a => a.AddressFamily == AddressFamily.InterNetwork);
        Assert.Equal(expected.ToString(), QRText());
        Assert.Equal(256, One<SVUIQRCodeShower>().image.sprite.texture.width);
        // A second host must be gone after one step; Assert.False relies on Unity's bool
        // conversion, which is false for a destroyed object.
        var second = new GameObject("SecondHost").AddComponent<SVControlHost>();
        Run("wait 0.02");
        Assert.False(second);
        using var phone = Connect();
        Run("wait 0.02");
        Assert.False(One<SVUIQRCodeShower>().image.gameObject.activeSelf);
    }

    [Fact]
    public void PhonePacketsSetRemoteInputEvenWhenSplit()
    {
        Run("wait 0.1");
        using var phone = Connect();
        var stream = phone.GetStream();
        var packet = Packet(true, 0.75f, 0.5f, 45);
        // The first 20 bytes alone must change nothing (Magnetic stays 0), which shows the host
        // buffers a partial packet until the remaining 21 bytes arrive.
        stream.Write(packet, 0, 20);
        Run("wait 0.1");
        Assert.Equal(0, RemoteInput.Magnetic);
        stream.Write(packet, 20, 21);
        Until(() => RemoteInput.Touch);
        Assert.True(RemoteInput.TouchDown);
        // The expected values fit 2v − 1: x 0.75 gives 0.5 and y 0.5 gives 0.
        Assert.Equal((0.5f, 0f, 45f), (RemoteInput.Position.x, RemoteInput.Position.y, RemoteInput.Magnetic));
        Assert.Equal(new Vector3(1, 2, 3), RemoteInput.Acceleration);
        Assert.Equal((0.5f, 0f), (CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical")));
        // TouchDown must last only one step.
        Run("wait 0.02");
        Assert.False(RemoteInput.TouchDown);
        stream.Write(Packet(true, 0.5f, 0.9f, 45), 0, 41);
        // Here y 0.9 is expected to read as a full Vertical of 1.
        Until(() => CrossPlatformInputManager.GetAxis("Vertical") != 0);
        Assert.Equal((0f, 1f), (CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical")));
        stream.Write(Packet(false, 0.5f, 0.9f, 45), 0, 41);
        Until(() => !RemoteInput.Touch);
        Assert.True(RemoteInput.TouchUp);
        Assert.Equal(0, CrossPlatformInputManager.GetAxis("Vertical"));
    }

    [Fact]
    public void WithoutAPhoneTheMouseAndKeysStandIn()
    {
        Run("move 1 0");
        // A mouse move of 1 is expected to give a Magnetic of 1.2; the larger move below is
        // expected to give 180.
        Assert.Equal(1.2f, RemoteInput.Magnetic, 3);
        Run("move 200 -200");
        Assert.Equal((180f, 2.2f), (RemoteInput.Magnetic, RemoteInput.Acceleration.y));
        Run("down");
        Assert.True(RemoteInput.Touch && RemoteInput.TouchDown);
        Run("up", "axis 0 -0.5");
        Assert.True(RemoteInput.Touch);
        Assert.Equal(-1, CrossPlatformInputManager.GetAxis("Vertical"));
    }

    [Fact]
    public void VirtualWandPointsAtTheButtonAndItsTouchClicksDragsAndRecalibrates()
    {
        var button = Named("StartButton");
        var recorder = button.AddComponent<Recorder>();
        var wand = One<SVVirtualWand>();
        Run("look 0 5 3", "wait 0.1");
        Assert.Equal(3, wand.endPoint.position.z, 1);
        Run("down", "up");
        Assert.True(XRGameController.Instance.Started);
        RemoteInput.GyroAttitude = Quaternion.Euler(0, 0, 30);
        // Holding the touch for over a second with the attitude rolled 30° is expected to set
        // zeroRotation to −30.
        Run("down", "wait 1.1");
        Assert.Equal(-30, wand.zeroRotation, 1);
        Run("up");
        Assert.Equal(new[] { "over", "enter", "over", "down", "begin", "drag", "over", "end", "up" }, recorder.events.Take(9));
    }

    [Fact]
    public void GazePointerClicksTheButtonAtTheCentreOfTheCamera()
    {
        One<SVVirtualWand>().enabled = false;
        var recorder = Named("StartButton").AddComponent<Recorder>();
        Run("look 0 1.4 3", "click");
        Assert.True(XRGameController.Instance.Started);
        Run("look 0 5 3");
        // The gaze pointer is expected to send no "over" events, unlike the wand.
        Assert.Equal(new[] { "enter", "down", "begin", "drag", "end", "up", "exit" }, recorder.events);
    }

    [Fact]
    public void ClickTurnsTheCameraRootByTheYawGapAndReverseTurnsItBack()
    {
        var calibrator = One<XRCameraCalibrator>();
        // The point (1.5, 1.6, 2.598) lies 30° to the side, since atan2(1.5, 2.598) ≈ 30°. A click
        // turns the root to 330 (−30), and with reverse set it turns to +30.
        Run("look 1.5 1.6 2.598", "click");
        Assert.Equal(330, calibrator.cameraRoot.localEulerAngles.y, 1);
        calibrator.reverse = true;
        calibrator.cameraRoot.localEulerAngles = Vector3.zero;
        Run("look 1.5 1.6 2.598", "click");
        Assert.Equal(30, calibrator.cameraRoot.localEulerAngles.y, 1);
    }
}
