/*
 * Connects one SteamVR tracked controller to a ZCGun. The trigger fires with a haptic pulse, and
 * the very first trigger press may auto-start the game. Grip reloads, and the menu button toggles
 * credits before the game starts or pause after it. A left mouse click also fires. The component
 * disables itself when the parent XRMonster dies.
 */
using UnityEngine;
using Valve.VR;

public class SVShooter: MonoBehaviour {

    public SteamVR_TrackedController controller;
    SteamVR_Controller.Device device;

	public GameObject hitMissFx;
	public Transform hand;
    public ZCGun gun;

    float firstDownTime;
    bool firstDown = false;

    float lastSync;
    bool firstTime;
	public Quaternion rotation;

    /// <summary>
    /// Spawns the miss effect at the hit point, turned to face back along the shot.
    /// </summary>
    public void RpcMissedOn(Vector3 pos, Vector3 dir) {
        Instantiate(hitMissFx, pos, Quaternion.LookRotation(-dir));
    }

    void Start() {
        GetComponentInParent<XRMonster>().OnEntityDied += x => {
            enabled = false;
        };

		controller = GetComponentInChildren<SteamVR_TrackedController>();
        // The device handle is taken once here from the controller's index at Start and is used
        // later for haptics.
        device = SteamVR_Controller.Input((int)controller.controllerIndex);
        controller.TriggerClicked += new ClickedEventHandler(SVShooter_TriggerClicked);
        controller.Gripped += new ClickedEventHandler(SVShooter_Gripped);

        controller.MenuButtonClicked += new ClickedEventHandler(Controller_MenuButtonClicked);
    }

    private void Controller_MenuButtonClicked(object sender, ClickedEventArgs e) {
        if (!XRGameController.Instance.Started) {
            XRUIRoot.Instance.TurnCredits();
        } else {
            ZCPauseMenu.Instance.Pause(!ZCPauseMenu.Instance.paused);
        }
    }

    private void SVShooter_Gripped(object sender, ClickedEventArgs e) {
        gun.Reload();
    }

    void SVShooter_TriggerClicked(object sender, ClickedEventArgs e) {
        // firstTime lets only the first trigger press ever try to auto-start the game.
        if (!firstTime) {
            firstTime = true;
            if (!XRGameController.Instance.Started) {
                GetComponentInParent<XRNetworkFighter>().AutoStartGame();
            }
        }
        if (gun.CanFire) {
            device.TriggerHapticPulse(500, EVRButtonId.k_EButton_Axis0);
            gun.Fire();
        }
    }

    void RpcSyncRotation(Quaternion rot) {
        hand.rotation = rot;
    }

    public void RpcStartReload() {
        gun.GetComponent<Animator>().SetTrigger("Reload");
    }

    float startTime;
    float a;
    void Update() {
        // Until the game has started, startTime keeps being pushed 0.1 s ahead, so mouse firing
        // opens only about 0.1 s after the start, and the click that started the game does not
        // also shoot.
        if (!XRGameController.Instance.Started) {
            startTime = Time.time + 0.1f;
        }
        if (Input.GetMouseButtonDown(0) && startTime < Time.time && gun.CanFire) {
            gun.Fire();
        }
    }
    
    private void RpcGunFire() {
        gun.EffectOnly();
    }
}
