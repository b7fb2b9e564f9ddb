/*
 * Uses the centre of the main camera's view as a UI pointer. Each frame a ray is cast against the
 * UI and HUD layers, and the HittingObject setter sends enter and exit events when the hit object
 * changes. Mouse button 0 sends down, begin-drag, drag, end-drag, up and click events to that
 * object. Start must run before Ray is read, because Start sets the camera. A click fires only if
 * the target did not change after the press and the mouse moved less than 0.1 pixels.
 */
using UnityEngine;
using ROK;
using UnityEngine.EventSystems;

public class SVFocusRaycaster : MonoBehaviour {
	
	Camera usingCamera;
	bool down;
	float firstDown;
	Quaternion targetRotation;
	Vector2 downPoint;
	
	void Start () {
		usingCamera = Camera.main;
	}
	
	public Ray Ray
	{
		get
		{
			return usingCamera.ViewportPointToRay(new Vector3(.5f, .5f));
		}
	}
	void OnDrawGizmos()
	{
		Gizmos.DrawRay(transform.position, targetRotation * Vector3.forward);
	}
	

	IDragHandler currentDrag;

	float endLength;
	bool upIsClick;

	void Update()
	{
        // This mask sets the UI and HUD layer bits, so the ray ignores every other layer.
        int layerMask = (1 << LayerMask.NameToLayer("UI"))| (1 << LayerMask.NameToLayer("HUD"));
		RaycastHit hit;
		if (Physics.Raycast(Ray, out hit, 99999, layerMask))
		{
			HittingObject = hit.collider.gameObject;
		}else
		{
			HittingObject = null;
		}
		PointerEventData pointerData = new PointerEventData(EventSystem.current);
		pointerData.position = Input.mousePosition;
		pointerData.dragging = true;
		if (Input.GetMouseButtonDown(0))
		{
			if (HittingObject)
            {
				foreach (var n in HittingObject.GetComponents<IPointerDownHandler>())
    				n.OnPointerDown(pointerData);
				
				foreach (var n in HittingObject.transform.GetComponentsInParent<IBeginDragHandler>())
				{
					// If several parents implement IBeginDragHandler, each of them gets
					// OnBeginDrag, but only the last one found is kept. It is null if that
					// component is not also an IDragHandler.
					currentDrag = n as IDragHandler;
					n.OnBeginDrag(pointerData);
				}	
			}
			downPoint = Input.mousePosition;
			firstDown = Time.time;
			upIsClick = true;
		}

		if (Input.GetMouseButtonUp(0))
		{
			if (currentDrag != null)
			{
				(currentDrag as IEndDragHandler).OnEndDrag(pointerData);
				currentDrag = null;
			}

			if (HittingObject)
            {
				foreach (var n in HittingObject.GetComponentsInChildren<IPointerUpHandler>())
					n.OnPointerUp(new PointerEventData(EventSystem.current));

				if (upIsClick && Vector2.Distance(Input.mousePosition, downPoint) < 0.1f)
				{
					foreach (var n in HittingObject.GetComponentsInChildren<IPointerClickHandler>())
						n.OnPointerClick(new PointerEventData(EventSystem.current));
				}
            }
		}
		if (Input.GetMouseButton(0) && currentDrag != null)
		{
			(currentDrag as IDragHandler).OnDrag(pointerData);
		}

	}

	GameObject hittingObject;
	 GameObject HittingObject
	{
		set
		{
			if (hittingObject != value)
			{
				upIsClick = false;
				if (hittingObject)
					foreach (var n in hittingObject.GetComponentsInChildren<IPointerExitHandler>())
						n.OnPointerExit(new PointerEventData(EventSystem.current));

				if (value)
					foreach (var n in value.GetComponentsInChildren<IPointerEnterHandler>())
					{
						n.OnPointerEnter(new PointerEventData(EventSystem.current));
					}
			}
			hittingObject = value;
		}
		get
		{
			return hittingObject;
		}
	}
}
