/*
 * A gift modal: ShowModal fills the three labels and stores the gift and callback. DidConfirm
 * passes the stored gift to the callback and then destroys the modal's GameObject. ShowModal must
 * therefore run before DidConfirm, or the callback is null.
 */
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Common.Audio;
using Lanretor.PlayFab;

public class ReceiveGiftFrame : MonoBehaviour
{


	public Text title;
	public Text desc;
	public Text okButtonText;

	public PlayFabGift gift;
    

    protected Callback callback;

    void Start()
    {

    }

    void Update()
    {
    }

 
	public void ShowModal(string title, string desc, string okButtonText, PlayFabGift gift, Callback callback)
	{
		
		this.title.text = title;
		this.desc.text = desc;
		this.okButtonText.text = okButtonText;
		
		this.callback = callback;
		this.gift = gift;


    }

    public void HideModal()
    {
        Destroy(gameObject);
    }

    public void DidConfirm()
    {
        callback.Invoke(gift);
		HideModal();
    }

    public delegate void Callback (PlayFabGift gift);
}
