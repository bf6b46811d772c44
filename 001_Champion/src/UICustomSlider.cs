/*
 * Animates a set of named values toward targets over time, for UI elements that read each entry's
 * value. Awake indexes the serialized entries by Key and zeroes their value and time. BeginSlider
 * looks an entry up, hands it its current interpolated value and the new target, and counts it as
 * running if it was done. LateUpdate advances each running entry every frame and, once none
 * remain, stops the roll-up sound that BeginSlider started.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICustomSlider : MonoBehaviour
{
	[SerializeField] protected CommonSliderInfo[] SliderInfos; //슬라이딩 하고 싶은 오브젝트 배열
	[SerializeField] protected string soundName; // 슬라이드 사운드를 사용하지 않는다면 넣지 마시오.

	/// <summary>
	/// Goes up only when a finished entry is restarted and down once when it reaches its duration,
	/// so restarting an entry mid-run does not count it twice.
	/// </summary>
	int runningSliderCount; //현재실행하는 슬라이더의 갯수
	bool SoundPlay;
	protected Dictionary<string, CommonSliderInfo> SliderTable;

	//--------------------------------------------------------------
	void Awake()
	{
		if (SliderInfos == null || SliderInfos.Length == 0)
		{
			return;
		}

		int count = SliderInfos.Length;
		SliderTable = new Dictionary<string, CommonSliderInfo>(count);
		for (int i = 0; i < count; ++i)
		{
			CommonSliderInfo velue = SliderInfos[i];
			// An entry whose Key repeats an earlier one replaces it in the table, but LateUpdate
			// still walks the whole array.
			SliderTable[velue.Key] = velue;
			velue.value = 0f;
			velue.currentTime = 0f;
		}
	}

	//--------------------------------------------------------------
	CommonSliderInfo GetSlider(string key)
	{
		CommonSliderInfo sliderInfo = null;

		if (SliderTable != null)
		{
			SliderTable.TryGetValue(key, out sliderInfo);
		}

		return sliderInfo;
	}

	//--------------------------------------------------------------
	CommonSliderInfo GetSlider(int index)
	{
		if (SliderInfos == null || index < 0 || index >= SliderInfos.Length)
		{
			return null;
		}

		return SliderInfos[index];
	}
	//------------------------------------------------------------------
	public void BeginSlider(string key, float Value)
	{
		CommonSliderInfo sliderInfo = GetSlider(key);

		if (sliderInfo == null)
		{
			return;
		}

		sliderInfo.SetValue(GetCurrentValue(sliderInfo), Value);

		if (sliderInfo.IsDone)
		{
			runningSliderCount += 1;
			sliderInfo.IsDone = false;
		}

		//운영중인 슬라이더가 있으면서 사운드 재생이 중지되어있으면 소리가 실행됩니다.
		if (AudioController.IsPlaying(soundName) == false && runningSliderCount > 0)
		{
			SoundManager.PlayRollUp(soundName);
		}
	}

	//--------------------------------------------------------------
	void LateUpdate()
	{
		if (runningSliderCount <= 0)
		{
			if (string.IsNullOrEmpty(soundName) == false && AudioController.IsPlaying(soundName))
			{
				SoundManager.StopRollUp(soundName);
			}

			return;
		}

		for (int i = 0; i < SliderInfos.Length; ++i)
		{
			CommonSliderInfo sliderInfo = GetSlider(i);

			if (sliderInfo == null)
			{
				continue;
			}

			// Finished entries stay pinned to their end value every frame.
			if (sliderInfo.IsDone)
			{
				sliderInfo.value = sliderInfo.endValue;
				continue;
			}

			// The end is detected on the frame after the last UpdateTime; the value then snaps to
			// the end and the entry stops counting as running.
			if (sliderInfo.currentTime >= sliderInfo.Duration)
			{
				sliderInfo.IsDone = true;
				sliderInfo.value = sliderInfo.endValue;
				sliderInfo.currentTime = sliderInfo.Duration;
				runningSliderCount--;
			}
			else
			{
				sliderInfo.UpdateTime(Time.deltaTime);
				sliderInfo.value = GetCurrentValue(sliderInfo);
			}
		}
	}

	//--------------------------------------------------------------
	float GetCurrentValue(CommonSliderInfo slider)
	{
		float endValue = slider.endValue;
		float startValue = slider.startValue;

		// A zero or negative duration jumps straight to the target, and a negative start or end
		// gives 0 instead of interpolating.
		if (slider.Duration <= 0)
		{
			return slider.endValue;
		}
		else if (startValue < 0.0f || endValue < 0.0f)
		{
			return 0.0f;
		}


		float time = Mathf.Clamp(slider.currentTime, 0.0f, slider.Duration) / slider.Duration;

		// Example: start 0.2, end 0.8, duration 2 and elapsed 0.5 give a fraction of 0.25 and a
		// value of 0.2 + 0.6 × 0.25 = 0.35; results are clamped to 0–1.
		return Mathf.Clamp01(startValue + ((endValue - startValue) * time));
	}

	//------------------------------------------------------------------
	float GetCurrentValue(int index)
	{
		CommonSliderInfo slider = GetSlider(index);
		return GetCurrentValue(slider);
	}

	//------------------------------------------------------------------
	void StopSound()
	{
		if (string.IsNullOrEmpty(soundName))
		{
			return;
		}

		if (AudioController.IsPlaying(soundName))
		{
			SoundManager.StopRollUp(soundName);
		}
	}
	//------------------------------------------------------------------
	void OnDisable()
	{
		// Disabling or destroying the component stops any roll-up sound still playing under
		// soundName.
		StopSound();
	}

	//------------------------------------------------------------------
	void OnDestroy()
	{
		StopSound();
	}


}//end class
