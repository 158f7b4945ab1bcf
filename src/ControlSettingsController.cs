/*
 * Control settings popup. It loads sensitivity, speed unit and control mode from DataController
 * into its widgets, and its UI callbacks write changes back while sending analytics events.
 * Display shows the container first and reloads the values at the end of that frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ControlSettingsController : MonoBehaviour
{
	public static ControlSettingsController instance
	{
		get
		{
			if (ControlSettingsController._instance == null)
			{
				ControlSettingsController._instance = UnityEngine.Object.FindObjectOfType<ControlSettingsController>();
			}
			return ControlSettingsController._instance;
		}
	}

	public static bool isOpen
	{
		get
		{
			// Unlike the property in the case controller, this checks for a missing instance and
			// then returns false.
			return ControlSettingsController.instance != null && ControlSettingsController.instance.container.activeSelf;
		}
	}

	private void Awake()
	{
		ControlSettingsController._instance = this;
	}

	private void Start()
	{
		this.UpdateValues();
	}

	public void Display()
	{
		this.container.SetActive(true);
		// Values are reapplied at end of frame, after the now-active widgets have run their own
		// setup.
		this.StartCoroutine(this.DisplayDelayed());
	}

	public IEnumerator DisplayDelayed()
	{
		yield return new WaitForEndOfFrame();
		this.UpdateValues();
		yield break;
	}

	public void Hide()
	{
		this.container.SetActive(false);
	}

	public void ButtonCloseClicked()
	{
		GGAnalytics.instance.SendUIEvent("Control Popup Close", "Race");
		this.Hide();
	}

	private void UpdateValues()
	{
		// Resetting the flag after setting the slider lets the next slider drag send one analytics
		// event, even where setting the value here fired sensitivityChanged.
		this.sensitivitySlider.value = DataController.instance.sensitivity;
		this.isSensivityChanged = false;
		UnityEngine.Debug.Log(this.sensitivitySlider.value);
		this.speedUnitKMHToggle.isOn = DataController.instance.speedUnitKMH;
		this.speedUnitMPHToggle.isOn = !DataController.instance.speedUnitKMH;
		ControlMode controlMode = DataController.instance.controlMode;
		int i = 0;
		while (i < this.controlToggles.Length)
		{
			// Toggles are matched by comparing the GameObject name to the enum name, which is
			// case-sensitive here.
			this.controlToggles[i].isOn = (this.controlToggles[i].name == controlMode.ToString());
			i++;
		}
	}

	public void sensitivityChanged(float newSensitivity)
	{
		if (!this.isSensivityChanged)
		{
			this.isSensivityChanged = true;
			GGAnalytics.instance.SendUIEvent("Sensitivity", "Race");
		}
		DataController.instance.sensitivity = newSensitivity;
	}

	public void speedUnitChanged(bool newUnit)
	{
		DataController.instance.speedUnitKMH = newUnit;
	}

	/// <summary>
	/// Only a toggle turning on changes the mode, but an analytics event is sent for on and off
	/// alike. Each toggle's name must parse as a ControlMode, ignoring case.
	/// </summary>
	public void controlChanged(GameObject newControl)
	{
		if (newControl.GetComponent<Toggle>().isOn)
		{
			DataController.instance.controlMode = (ControlMode)Enum.Parse(typeof(ControlMode), newControl.name, true);
		}
		GGAnalytics.instance.SendUIEvent("Control " + newControl.name, "Race");
	}

	public GameObject container;

	public Toggle speedUnitKMHToggle;

	public Toggle speedUnitMPHToggle;

	public Slider sensitivitySlider;

	public Toggle[] controlToggles;

	private bool isSensivityChanged;

	private static ControlSettingsController _instance;
}
