/*
 * Singleton that encodes text into a 256×256 QR texture with ZXing, puts it on the Image as a
 * sprite and shows it; Close hides the Image.
 */
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.QrCode;

public class SVUIQRCodeShower : MonoBehaviour {
    public static SVUIQRCodeShower Instance { get; set; }

    public Image image;
    public Texture2D t;
    Sprite s;

    void Awake() {
        Instance = this;
    }

    public void ShowQRCode(string text) {
        
        // The texture is created once and redrawn on later calls.
        if (!t) {
            t = new Texture2D(256, 256);
        }
        var writer = new QRCodeWriter();
        var result = writer.encode(text, BarcodeFormat.QR_CODE, 256, 256);
        for (int i = 0; i < t.width; ++i) {
            for (int j = 0; j < t.height; ++j) {
                // Set modules are drawn black and clear ones white.
                t.SetPixel(i, j, result[i, j] ? Color.black : Color.white);
            }
        }
        t.Apply();
        // The previous sprite is destroyed before a new one is made, so repeated calls keep only
        // one.
        if (s)
            Destroy(s);
		s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        image.sprite = s;
		image.gameObject.SetActive(true);
    }

    public void Close() {
		image.gameObject.SetActive (false);
    }
}
