/*
 * Builds one card in the shop's free-offer list. newOffer instantiates a prefab, attaches the
 * given offer data and styles the card by offer type. Styling sets colors, localized texts, and
 * either a built-in sprite or, for app offers, a remote icon fetched through the image cache.
 * Clicks are forwarded to the ShopManager instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeOffer : MonoBehaviour {

	public FreeOfferData offerData;

	public Image containerImage, buttonImage;
	public GameObject container;
	public Text buttonText, description, coinText, completedText;
	public Image coinIcon, iconImage;
	public RawImage appIcon;
	public Color facebookColor, signInColor, plusoneColor, appColor, twitterColor, rateColor, mailColor;
	public Sprite likeIcon, signinIcon, plusoneIcon, mailIcon, twitterIcon, rateIcon;

	/// <summary>
	/// The prefab must carry a FreeOffer component. Instantiate is called without a parent, so the
	/// caller has to place the card.
	/// </summary>
	public static FreeOffer newOffer(FreeOfferData offerData, GameObject prefab){
		GameObject newOffer = (GameObject)Instantiate(prefab);

		FreeOffer offer = newOffer.GetComponent<FreeOffer>();

		offer.offerData	= offerData;
		offer.Prepare();

		return offer;
	}

	private void Prepare(){
		// An offer type outside these six cases keeps the prefab's colors, texts and sprite. It
		// still gets native sizing and the coin text below.
		switch (offerData.offerType) {
			case FreeOfferType.FBLIKE:
				containerImage.color 	= facebookColor;
				buttonImage.color 		= facebookColor;
				buttonText.text 		= I2.Loc.LocalizationManager.GetTranslation("likeus");
				buttonText.color		= new Color(1,1,1);
				description.text 		= I2.Loc.LocalizationManager.GetTranslation("followpage");
				appIcon.enabled			= false;
				iconImage.sprite		= likeIcon;
				break;
			case FreeOfferType.SIGNIN:
				containerImage.color 	= signInColor;
				buttonImage.color 		= signInColor;
				buttonText.text 		= I2.Loc.LocalizationManager.GetTranslation("signin");
				buttonText.color		= new Color(1,1,1);
				description.text 		= I2.Loc.LocalizationManager.GetTranslation("signin");
				appIcon.enabled			= false;
				iconImage.sprite 		= signinIcon;
				break;
			case FreeOfferType.RATE:
				containerImage.color 	= rateColor;
				buttonImage.color 		= rateColor;
				buttonText.color		= new Color(0,0,0);
				buttonText.text 		= I2.Loc.LocalizationManager.GetTranslation("rateus");
				description.text 		= I2.Loc.LocalizationManager.GetTranslation("rateusonstore");
				appIcon.enabled		    = false;
				iconImage.sprite 		= rateIcon;
				break;
			case FreeOfferType.MAIL:	
				containerImage.color 	= mailColor;
				buttonImage.color 		= mailColor;
				buttonText.color		= new Color(0,0,0);
				buttonText.text 		= I2.Loc.LocalizationManager.GetTranslation("invite").ToUpper();
				description.text 		= I2.Loc.LocalizationManager.GetTranslation("invitebyemail");
				appIcon.enabled		    = false;
				iconImage.sprite 		= mailIcon;
				break;
			case FreeOfferType.APP:	
				containerImage.color 	= appColor;
				buttonImage.color 		= appColor;
				// An app offer that has already started shows a check label instead of download.
				buttonText.text 		= offerData.offerStarted ? I2.Loc.LocalizationManager.GetTranslation("check").ToUpper() : I2.Loc.LocalizationManager.GetTranslation("download").ToUpper();
				buttonText.color		= new Color(0,0,0);
				description.text 		= I2.Loc.LocalizationManager.GetTranslation("downloadgame").Replace(" % 1", offerData.appName);
				appIcon.enabled		    = true;
				// Hides the sprite image so only the downloaded RawImage icon shows. The other
				// cases leave iconImage's enabled state as the prefab set it.
				iconImage.enabled 		= false;
				downloadIcon();
				break;
			case FreeOfferType.TWITTER:	
				containerImage.color 	= twitterColor;
				buttonImage.color 		= twitterColor;
				buttonText.text 		= I2.Loc.LocalizationManager.GetTranslation("follow").ToUpper();
				buttonText.color		= new Color(0,0,0);
				description.text 		= I2.Loc.LocalizationManager.GetTranslation("followtwitter");
				appIcon.enabled		    = false;
				iconImage.sprite 		= twitterIcon;
				break;
		}
		iconImage.SetNativeSize();

		// N0 formats with group separators and no decimals; for example, 1500 becomes 1,500 in an
		// English culture.
		coinText.text = offerData.coins.ToString("N0");
	}

	public void buttonClicked(){
		ShopManager.instance.buttonOfferClicked(this);
	}

	private void downloadIcon(){
		// The load runs on ShopManager's instance rather than on this card. The null check covers
		// a card destroyed before the texture arrives.
		Utilities.loadImageWithCache (offerData.appIcon, ShopManager.instance, delegate(Texture2D tex) {
			if (appIcon != null && tex != null) {
				appIcon.texture = tex;
			}
		});
	}
}
