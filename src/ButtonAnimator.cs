/*
 * Gives a Button a pressed look: the top sprite moves down by depth on pointer down and back on
 * pointer up, with a click sound and optional down and up callbacks. Start takes over the button's
 * click event so every click goes through DidClick, which runs the original listeners and resets
 * the raised state. isRaised stops a second press from pushing the sprite lower than one depth.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common.Audio;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class ButtonAnimator : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {

    public GameObject topSprite;

    public float depth = 5f;
    float defaultDelay = 0.5f;

    Button.ButtonClickedEvent btnEvent;
    bool isRaised;
    Vector2 originalPos;

    public voidDelegate onDownDelegate;
    public voidDelegate onUpDelegate;

    UnityEngine.UI.Button button;

    public delegate void voidDelegate();

    void Start()
    {
        // isRaised being true means the sprite is up and may be pressed down.
        isRaised = true;

        button = gameObject.GetComponent<Button>();
        btnEvent = button.onClick;
        // The old event object, holding the listeners set up before Start, is kept in btnEvent and
        // replaced, so DidClick runs those listeners itself. Start must run before any pointer
        // event, because the handlers read button.
        button.onClick = new Button.ButtonClickedEvent();
        button.onClick.AddListener(DidClick);

        // Rest position that both press and release are measured from; with depth 5 and a rest y
        // of 0, the pressed y is -5.
        originalPos = topSprite.transform.localPosition;
    }

    public void OnTouchStay()
    {
        if (isRaised)
        {
            StartCoroutine(ObjectDoLocalMove(topSprite, new Vector2(originalPos.x, originalPos.y - depth), defaultDelay));
            isRaised = false;
        }
    }

    public void DidClick()
    {
        btnEvent.Invoke();
        isRaised = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!button.interactable)
        {
            return;
        }

        // The click sound plays on every interactable press, before the down callback, whether or
        // not the sprite was raised.
        AudioManager.Instance.PlaySFX(AudioId.ButtonClick);

        if (onDownDelegate != null)
        {
            onDownDelegate();
        }

        if (isRaised)
        {
            StartCoroutine(ObjectDoLocalMove(topSprite, new Vector2(originalPos.x, originalPos.y - depth), defaultDelay));
            isRaised = false;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!button.interactable)
        {
            return;
        }
        if (onUpDelegate != null)
        {
            onUpDelegate();
        }

        isRaised = true;
        StartCoroutine(ObjectDoLocalMove(topSprite, new Vector2(originalPos.x, originalPos.y), defaultDelay));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!button.interactable)
        {
            return;
        }
    }

    /// <summary>
    /// Changes only the y of localPosition, keeping the object's current x, and finishes on exactly
    /// newPosition.y.
    /// </summary>
    IEnumerator ObjectDoLocalMove(GameObject imageObject, Vector2 newPosition, float targetTime = 0.1f)
    {
        float deltaTime = 0.0f;

        Vector2 originalPosition = imageObject.transform.localPosition;

        while (deltaTime < targetTime)
        {
            deltaTime += Time.fixedUnscaledDeltaTime;
            Vector2 newPos = Vector2.Lerp(originalPosition, newPosition, (deltaTime / targetTime));
            imageObject.transform.localPosition = new Vector2(imageObject.transform.localPosition.x, newPos.y);

        }
        imageObject.transform.localPosition = new Vector2(imageObject.transform.localPosition.x, newPosition.y);
        yield return null;
    }

}
