/*
 * One card slot on the case strip, with its face-down look and its reveal animation. prepare sets
 * localized labels and rarity glow colours and picks sprites from the controller for the card
 * type. It then destroys the child objects that type does not use. On reveal, scaleAndDisplay
 * moves the piece into the container and scaleAnimation grows it, turns it edge-on, fills in the
 * rolled card, turns it back and waits. scaleBackAnimation then returns it to the strip and starts
 * the controller's fadeOutBG, which ends the busy period.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CasePiece : MonoBehaviour
{
	/// <summary>
	/// The controller reveals whichever piece entered the trigger last.
	/// </summary>
	private void OnTriggerEnter2D()
	{
		CaseController.activePiece = this;
	}

	public void prepare()
	{
		this.frequencyLabel.enabled = true;
		// Enum names are lowercased to form localization keys.
		this.frequencyLabel.text = LocalizationManager.GetTranslation(this.data.frequency.ToString().ToLower());
		this.titleLabel.text = LocalizationManager.GetTranslation(this.data.type.ToString().ToLower());
		this.levelLabel.text = "?";
		this.levelLabel.color = new Color(0f, 0f, 0f, 0.3f);
		this.cardIcon.enabled = false;
		this.groupLabel.enabled = false;
		this.groupIcon.enabled = false;
		foreach (Image image in this.stars)
		{
			image.enabled = false;
		}
		// Only Epic and Uncommon pieces glow; all others have the glow turned off.
		if (this.data.frequency == CasePieceFrequency.Epic)
		{
			this.bottomGlow.enabled = true;
			this.bottomGlow.color = GameColors.cardExtremeColor;
			this.frequencyLabel.color = GameColors.cardExtremeColor;
		}
		else if (this.data.frequency == CasePieceFrequency.Uncommon)
		{
			this.bottomGlow.enabled = true;
			this.bottomGlow.color = GameColors.cardUncommonColor;
			this.frequencyLabel.color = GameColors.cardUncommonColor;
		}
		else
		{
			this.bottomGlow.enabled = false;
		}
		if (this.data.type == CardTypes.BLUEPRINT)
		{
			this.carTexture.texture = CaseController.instance.carUnknownSprite.texture;
			this.cardLabel.text = string.Empty;
			this.bg.sprite = CaseController.instance.cardBlueprintSprite;
			this.cardIcon.sprite = CaseController.instance.iconBlueprintSprite;
			// Because these objects are destroyed, prepare can only run once per piece. The
			// blueprint reveal never touches the level label or card icon.
			UnityEngine.Object.DestroyImmediate(this.levelLabel.gameObject);
			UnityEngine.Object.DestroyImmediate(this.cardIcon.gameObject);
		}
		else
		{
			// A type with no branch here keeps whatever background and icon sprites it already
			// had.
			if (this.data.type == CardTypes.ENGINE)
			{
				this.bg.sprite = CaseController.instance.cardSpeedSprite;
				this.cardIcon.sprite = CaseController.instance.iconSpeedSprite;
			}
			else if (this.data.type == CardTypes.GEARBOX)
			{
				this.bg.sprite = CaseController.instance.cardAccelerationSprite;
				this.cardIcon.sprite = CaseController.instance.iconAccelerationSprite;
			}
			else if (this.data.type == CardTypes.TIRE)
			{
				this.bg.sprite = CaseController.instance.cardHandlingSprite;
				this.cardIcon.sprite = CaseController.instance.iconHandlingSprite;
			}
			else if (this.data.type == CardTypes.ECU)
			{
				this.bg.sprite = CaseController.instance.cardBrakeSprite;
				this.cardIcon.sprite = CaseController.instance.iconBrakeSprite;
			}
			else if (this.data.type == CardTypes.NITRO)
			{
				this.bg.sprite = CaseController.instance.cardNitroSprite;
				this.cardIcon.sprite = CaseController.instance.iconNitroSprite;
			}
			this.cardLabel.text = LocalizationManager.GetTranslation("card");
			UnityEngine.Object.DestroyImmediate(this.carTexture.gameObject);
		}
	}

	public IEnumerator scaleBackAnimation()
	{
		// Position and scale tween together over one second, back to where scaleAnimation recorded
		// the piece.
		Go.to(this.transform, 1f, new GoTweenConfig().localPosition(this.originalPosition, false).setEaseType(GoEaseType.CircInOut));
		Go.to(this.transform, 1f, new GoTweenConfig().scale(Vector3.one, false).setEaseType(GoEaseType.CircInOut));
		yield return new WaitForSeconds(1f);
		CaseController.fadeOutBG(true);
		// worldPositionStays keeps it on screen as it rejoins the strip, which fadeOutBG then
		// tweens back to zero.
		this.transform.SetParent(CaseController.instance.currentPieces, true);
		this.transform.SetAsFirstSibling();
		yield break;
	}

	public void scaleAndDisplay()
	{
		// Leaving the strip keeps the piece in place on screen while it is scaled up.
		this.transform.SetParent(CaseController.instance.container.transform, true);
		this.transform.localScale = Vector3.one;
		this.StartCoroutine(this.scaleAnimation());
	}

	public void closeClicked()
	{
		// Both coroutines start together, so the turn and the scale-back overlap.
		this.StartCoroutine(this.turnBackAnimation());
		this.StartCoroutine(this.scaleBackAnimation());
	}

	private void scaleBackAndTurnInstantly()
	{
	}

	public void buttonViewITEMClicked()
	{
	}

	private IEnumerator turnBackAnimation()
	{
		Go.to(this.transform, 0.5f, new GoTweenConfig().localRotation(new Vector3(0f, 90f, 0f), false).setEaseType(GoEaseType.CircIn));
		yield return new WaitForSeconds(0.5f);
		yield break;
	}

	private IEnumerator scaleAnimation()
	{
		// Recorded after the reparent, so this is a position in the container's space.
		this.originalPosition = this.transform.localPosition;
		Go.to(this.transform, 1f, new GoTweenConfig().scale(new Vector3(1.3f, 1.3f, 1.3f), false).setEaseType(GoEaseType.ElasticOut));
		yield return new WaitForSeconds(2f);
		// Turned edge-on (90° about y) so the face can be swapped while it cannot be seen; it is
		// turned back below.
		Go.to(this.transform, 0.3f, new GoTweenConfig().localRotation(new Vector3(0f, 90f, 0f), false).setEaseType(GoEaseType.CircIn));
		yield return new WaitForSeconds(1f);
		if (this.data.type == CardTypes.BLUEPRINT)
		{
			// A blueprint reveals the rolled car model name instead of a level.
			this.cardLabel.text = this.data.cardData.carModel;
		}
		else
		{
			this.cardIcon.enabled = true;
			this.cardIcon.SetNativeSize();
			this.levelLabel.text = this.data.cardData.level.ToString();
			this.levelLabel.color = Color.white;
		}
		this.frequencyLabel.enabled = false;
		this.bottomGlow.enabled = false;
		this.backGlow.enabled = false;
		// The group shows as its enum name, with a matching icon.
		this.groupLabel.text = this.data.cardData.carGroup.ToString();
		this.groupLabel.enabled = true;
		this.groupIcon.enabled = true;
		if (this.data.cardData.carGroup == CarGroups.A)
		{
			this.groupIcon.sprite = CaseController.instance.groupScooterSprite;
		}
		else if (this.data.cardData.carGroup == CarGroups.B)
		{
			this.groupIcon.sprite = CaseController.instance.groupEnduroSprite;
		}
		else if (this.data.cardData.carGroup == CarGroups.C)
		{
			this.groupIcon.sprite = CaseController.instance.groupCruiserSprite;
		}
		else if (this.data.cardData.carGroup == CarGroups.D)
		{
			this.groupIcon.sprite = CaseController.instance.groupCitySprite;
		}
		else if (this.data.cardData.carGroup == CarGroups.E)
		{
			this.groupIcon.sprite = CaseController.instance.groupSportSprite;
		}
		// Assumes at least six star images; with star 3, the first three are filled and the rest
		// empty.
		for (int i = 0; i < 6; i++)
		{
			this.stars[i].enabled = true;
			if (i < this.data.cardData.star)
			{
				this.stars[i].sprite = CaseController.instance.iconStar;
			}
			else
			{
				this.stars[i].sprite = CaseController.instance.iconStarNull;
			}
		}
		Go.to(this.transform, 0.3f, new GoTweenConfig().localRotation(new Vector3(0f, 0f, 0f), false).setEaseType(GoEaseType.CircOut));
		yield return new WaitForSeconds(3f);
		// After three seconds on screen the piece returns by itself; closeClicked starts the same
		// path sooner.
		this.StartCoroutine(this.scaleBackAnimation());
		yield break;
	}

	public CasePieceData data;

	public Text titleLabel;

	public Text cardLabel;

	public Text levelLabel;

	public Text groupLabel;

	public Text frequencyLabel;

	public Image bg;

	public Image pon1;

	public Image pon2;

	public Image cardIcon;

	public Image groupIcon;

	public Image bottomGlow;

	public Image backGlow;

	public RawImage carTexture;

	public Image[] stars;

	public RectTransform pon1Transform;

	public RectTransform pon2Transform;

	private Vector3 originalPosition;
}
