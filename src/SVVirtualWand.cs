/*
 * Turns the phone controller into a pointer. FixedUpdate rotates the wand from the gyro attitude,
 * smoothed and offset by a calibrated yaw. Update casts a ray along the wand against the UI and
 * HUD layers and sends EventSystem pointer events to the hit object: over, enter and exit; down,
 * begin-drag and drag; end-drag, up and click. These are driven by the RemoteInput touch edges.
 * Holding a touch recalibrates the yaw about once a second.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class SVVirtualWand : MonoBehaviour {
    public static SVVirtualWand Instance { get; set; }

    private const int MAGNETIC_READ_WINDOW = 5;
    public Transform endPoint;

    public float rotationOffset = 90;

    public float zeroRotation = 0;

    List<float> magneticReads = new List<float>();

    bool down;
    float firstDown;

    public Vector3 rotate;

    Quaternion targetRotation;

    void Start() {
        Instance = this;
    }

    Vector2 downPoint;

    public Transform usingTransform;
    private IDragHandler currentDrag;

    float endLength;

    bool upIsClick;

    private void OnEnable() {
    }

    public Ray Ray
    {
        get { return new Ray(transform.position, transform.forward); }
    }

    void FixedUpdate() {
        
        magneticReads.Add(RemoteInput.Magnetic);
        if (magneticReads.Count > MAGNETIC_READ_WINDOW) {
            magneticReads.RemoveAt(0);
        }
        float avg = 0;
        foreach (var f in magneticReads) {
            avg += f;
        }
        avg /= magneticReads.Count;
        avg = RemoteInput.Magnetic;

        Vector3 ea = RemoteInput.GyroAttitude.eulerAngles;
        // Negates the pitch and yaw Euler angles of the phone attitude and conjugates the result
        // by a 90° turn about X, so the phone's rotation is expressed in the scene's axes.
        Quaternion gyroRot = Quaternion.Euler(90, 0, 0) * Quaternion.Euler(-ea.x, -ea.y, ea.z) * Quaternion.Euler(-90, 0, 0);

        // Subtracting zeroRotation from the yaw lets Calibrate choose which phone heading counts
        // as straight ahead.
        gyroRot = Quaternion.Euler(gyroRot.eulerAngles.x, gyroRot.eulerAngles.y - zeroRotation, gyroRot.eulerAngles.z);

        // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s, t = 0.3, so the wand
        // covers 30% of the remaining angle each step.
        transform.rotation = Quaternion.Slerp(transform.rotation, gyroRot, 15 * Time.deltaTime);
    }

    private void OnDrawGizmos() {
        Gizmos.DrawRay(transform.position, targetRotation * Vector3.forward);
    }

    private GameObject hittingObject;

    void Update() {
        Ray ray = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        // Only colliders on the UI and HUD layers are hit.
        if (Physics.Raycast(ray, out hit, 99999f, 1 << LayerMask.NameToLayer("UI") | 1 << LayerMask.NameToLayer("HUD"))) {
            var sp = Camera.main.WorldToScreenPoint(hit.point);
            var p = new PointerEventData(EventSystem.current);
            p.position = sp;
            foreach (var handler in hit.collider.gameObject.GetComponentsInChildren<IPointerOverHandler>()) {
                handler.OnPointerOver(p);
            }
            // Assigning through the property sends exit and enter events only when the hit object
            // changes.
            HittingObject = hit.collider.gameObject;
            endPoint.transform.position = hit.point;
        } else {
            HittingObject = null;
        }

        PointerEventData eventData = new PointerEventData(EventSystem.current);
        // Maps the stick's -1..1 range to 0..1/6 of the screen. For example, x = 0 on a
        // 1200-pixel-wide screen gives 1200 × 0.5 / 6 = 100.
        eventData.position = new Vector2(Screen.width * Mathf.InverseLerp(-1, 1, RemoteInput.Position.x) / 6, Screen.height * Mathf.InverseLerp(-1, 1, RemoteInput.Position.y) / 6);
        eventData.dragging = true;

        if (RemoteInput.TouchDown) {
            if (HittingObject) {
                foreach (var handler in HittingObject.GetComponents<IPointerDownHandler>()) {
                    handler.OnPointerDown(eventData);
                }

                // Begin-drag handlers are searched on the hit object and its parents. currentDrag
                // keeps the last one found, cast to IDragHandler, so it is null if that handler
                // does not handle drags.
                foreach (var handler in HittingObject.transform.GetComponentsInParent<IBeginDragHandler>()) {
                    currentDrag = handler as IDragHandler;

                    handler.OnBeginDrag(eventData);
                }
            }

            downPoint = RemoteInput.Position;

            firstDown = Time.time;
            // upIsClick is cleared by the HittingObject setter whenever the target changes, so a
            // press that ends on another object is not a click.
            upIsClick = true;
            endLength = endPoint.localPosition.z;
        }
        if (RemoteInput.TouchUp) {
            if (currentDrag != null) {
                (currentDrag as IEndDragHandler).OnEndDrag(eventData);
                currentDrag = null;
            }

            if (HittingObject) {
                foreach (var handler in HittingObject.GetComponentsInChildren<IPointerUpHandler>()) {
                    handler.OnPointerUp(new PointerEventData(EventSystem.current));
                }

                // A click also needs the stick to have moved less than 0.1 from where the press
                // started.
                if (upIsClick && Vector2.Distance(RemoteInput.Position, downPoint) < 0.1f) {
                    foreach (var clickHandler in HittingObject.GetComponentsInChildren<IPointerClickHandler>()) {
                        clickHandler.OnPointerClick(new PointerEventData(EventSystem.current));
                    }
                }
            }
        }
        if (RemoteInput.Touch) {
            if (currentDrag != null) {
                currentDrag.OnDrag(eventData);
            }

            // While the touch is held, calibration runs each time a second has passed since the
            // press or the last calibration. A press at t = 10 calibrates near 11, 12, and so on.
            if (firstDown + 1 < Time.time) {
                firstDown = Time.time;
                Calibrate();
            }
        }
    }

    void Calibrate() {
        // Sets the yaw offset from the phone attitude's z angle and the parent's yaw, and
        // FixedUpdate then subtracts it from the wand's yaw.
        zeroRotation =  -RemoteInput.GyroAttitude.eulerAngles.z - transform.parent.eulerAngles.y;
    }

    /// <summary>
    /// On a change it sends exit to the old object's children and enter to the new one's, and it
    /// clears upIsClick. Assigning the same object sends nothing.
    /// </summary>
    GameObject HittingObject
    {
        get { return hittingObject; }
        set
        {
            if (hittingObject != value)
            {
                upIsClick = false;
                if (hittingObject)
                {
                    foreach (var handler in hittingObject.GetComponentsInChildren<IPointerExitHandler>())
                    {
                        handler.OnPointerExit(new PointerEventData(EventSystem.current));
                    }
                }
                if (value)
                {
                    foreach (var handler in value.GetComponentsInChildren<IPointerEnterHandler>())
                    {
                        handler.OnPointerEnter(new PointerEventData(EventSystem.current));
                    }
                }
            }
            hittingObject = value;
        }
    }
}
