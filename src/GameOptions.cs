/*
 * Holds player settings that persist between sessions. Each Option reads its stored value by key
 * when it is constructed. Set writes the value back through cached storage and raises ChangeEvent.
 * The three volume options use OptionFloat, which adds a quiet mode: SetQuiet changes the target,
 * and Update fades a multiplier between 1 and the configured quiet level, rebroadcasting the
 * scaled value each frame of the fade. On Awake, the violence level is replaced by the dynamic
 * config value when that value parses.
 */
using System;
using System.Xml.Serialization;

using UnityEngine;

public class GameOptions : MonoBehaviour
{
	#region Fields

	public readonly OptionFloat MenuMusicVolume = new OptionFloat("GameOptions.MenuMusicVolume", 1.0f);
	public readonly OptionFloat GameMusicVolume = new OptionFloat("GameOptions.GameMusicVolume", 1.0f);
	public readonly OptionFloat SoundVolume = new OptionFloat("GameOptions.SoundVolume", 1.0f);
	/// <summary>
	/// The notification manager's current state is only the default, used when no stored value
	/// exists under this key.
	/// </summary>
	public readonly Option<bool> NotificationsEnable = new Option<bool>("GameOptions.NotificationsEnable", ANotificationManager.IsEnabled());
	public readonly Option<int> FeatureApp = new Option<int>("GameOptions.FeatureApp", 0);
	public readonly Option<bool> GameRated = new Option<bool>("GameOptions.GameRated", false);

	public readonly Option<ViolenceType> Violence = new Option<ViolenceType>("GameOptions.Violence", ViolenceType.ADULT);

	#endregion

	#region Fields Static

	public static Color BLOOD_COLOR_DEFAULT = Color.red;
	public static Color BLOOD_COLOR_COLORED = Color.green;

	#endregion

	#region Functions

	public void SetQuiet(bool enabled)
	{
		MenuMusicVolume.Quiet = enabled;
		GameMusicVolume.Quiet = enabled;
		SoundVolume.Quiet = enabled;
	}
	
	public void Update()
	{
		float deltaTime = Singleton.RealTime.Delta;
		MenuMusicVolume.Update(deltaTime);
		GameMusicVolume.Update(deltaTime);
		SoundVolume.Update(deltaTime);
	}

	#endregion

	#region Unity callbacks

	void Awake()
	{
		SetViolenceFromDynamicConfig();
	}

	private void SetViolenceFromDynamicConfig()
	{
		try
		{
			// Parsing ignores case. A null or unknown config value throws, the exception is
			// swallowed, and the stored or default level stays as it was.
			ViolenceType category = (ViolenceType)Enum.Parse(typeof(ViolenceType), DynamicConfig.Violence, true);
			// Set also persists the parsed level and raises ChangeEvent, so a config value
			// overrides the player's stored choice on every Awake.
			Violence.Set(category);
        }
        catch
        {
			// no need
        }
    }

    #endregion

	#region Inner types

	public enum ViolenceType
	{
		NONE,
		TEEN,
		ADULT
	}

	public class Option<T>
	{
		protected T _value;
		private readonly string _filename;

		public Action<T> ChangeEvent = null;

		public Option(string filename, T defaultValue)
		{
			_filename = filename;
			// A value found in storage under the key wins over defaultValue.
			_value = StorageHelper.ReadXml<T>(_filename, defaultValue);
		}

		public void Set(T v)
		{
			_value = v;
			StorageManagerCached.WriteCached(_filename, _value);
			BroadcastValue(_value);
		}

		public virtual T Get()
		{
			return _value;
		}

		public virtual void Update(float deltaTime)
		{

		}

		protected virtual void BroadcastValue(T v)
		{
			if (ChangeEvent != null)
			{
				ChangeEvent(v);
			}
		}
	}

	public class OptionFloat : Option<float>
	{
		private readonly float _quietMultiplier;
		private readonly float _quietFadeTime;

		private float _currentQuietMultiplier;
		private bool _isNeedToChange;

		public Action<float> ChangeEventSpecial = null;

		private bool _quiet;

		public OptionFloat(string filename, float defaultValue)
			: base(filename, defaultValue)
		{
			_quiet = false;
			_quietMultiplier = Singleton.CommonConfig.SoundQuietMultiplier;
			_quietFadeTime = Singleton.CommonConfig.SoundQuietFadeTime;
			_currentQuietMultiplier = 1.0f;
			_isNeedToChange = false;
		}

		public bool Quiet
		{
			get
			{
				return _quiet;
			}
			set
			{
				_quiet = value;
				_isNeedToChange = true;
			}
		}

		public override void Update(float deltaTime)
		{
			if (!_isNeedToChange)
			{
				return;
			}

			// The step is sized so a full fade takes _quietFadeTime. For example, with a quiet
			// multiplier of 0.25 and a fade time of 0.5 s, delta is 0.75 × dt / 0.5 = 1.5 × dt, so
			// going from 1 to 0.25 takes 0.5 s.
			float delta = (1.0f - _quietMultiplier) * deltaTime / _quietFadeTime;
			if (_quiet)
			{
				_currentQuietMultiplier -= delta;
				if (_currentQuietMultiplier < _quietMultiplier)
				{
					_currentQuietMultiplier = _quietMultiplier;
					_isNeedToChange = false;
				}
			}
			if (!_quiet)
			{
				_currentQuietMultiplier += delta;
				if (_currentQuietMultiplier > 1.0f)
				{
					_currentQuietMultiplier = 1.0f;
					_isNeedToChange = false;
				}
			}

			// The broadcast runs on each frame of a fade, so listeners receive the whole volume
			// ramp and not only its end value.
			BroadcastValue(_value);
		}

		protected override void BroadcastValue(float v)
		{
			// ChangeEventSpecial receives the unscaled player setting, while ChangeEvent receives
			// the value after the quiet multiplier.
			if (ChangeEventSpecial != null)
			{
				ChangeEventSpecial(v);
			}
			v *= _currentQuietMultiplier;
			base.BroadcastValue(v);
		}

		public override float Get()
		{
			// Get returns the audible, scaled volume; GetBaseValue returns the setting as the
			// player chose it.
			return _value * _currentQuietMultiplier;
		}

		public float GetBaseValue()
		{
			return _value;
		}
	}

	#endregion
}
