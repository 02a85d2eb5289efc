/*
 * Reads joystick axes with a per-axis sign flip and maps logical button names to key names in a
 * serializable JoyStickAxis, which is saved to and loaded from an InputData file under the path
 * from MethodLibrary. Init creates the shared instance and calls Load, which fills JSA with a
 * stored copy, or a fresh one seeded with a default button layout. The getters read JSA on every
 * call, so Load must run before them. Button queries turn the stored key name into a KeyCode each
 * time, so remapping through SetButtonKeycode takes effect at once, but persists only after Save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace FENVEVEX
{
	public class InputManager:MonoBehaviour
    {
        /// <summary>
        /// Shared instance, set only by Init; callers reach the getters through it.
        /// </summary>
        public static InputManager InputM;
        
        /// <summary>
        /// Holds the inversion signs and the name-to-key map; it is null until Load runs or a value
        /// is assigned.
        /// </summary>
        public JoyStickAxis JSA;
     
        public static void Init()
        {
            InputM = new InputManager();
            InputM.Load();
        }

        /// <summary>
        /// Mathf.Sign gives 1 for zero or positive input and -1 for negative, so only the sign of
        /// the stored value matters: with Invert_H_L = -0.5 and a raw axis of 0.8 the result is
        /// -0.8, with 0 it stays 0.8.
        /// </summary>
        public float GetHorizontalL()
        {
            return Mathf.Sign(JSA.Invert_H_L) * Input.GetAxis("H_L");
        }

        public float GetVerticalL()
        {
            return Mathf.Sign(JSA.Invert_V_L) * Input.GetAxis("V_L");
        }

        public float GetHorizontalR()
        {
            return Mathf.Sign(JSA.Invert_H_R) * Input.GetAxis("H_R");
        }

        public float GetVerticalR()
        {
            return Mathf.Sign(JSA.Invert_V_R) * Input.GetAxis("V_R");
        }

        public float GetHorizontalD()
        {
            return Mathf.Sign(JSA.Invert_H_D) * Input.GetAxis("H_D");
        }

        public float GetVerticalD()
        {
            return Mathf.Sign(JSA.Invert_V_D) * Input.GetAxis("V_D");
        }

        //反转键值
        public void SetHLInvert(float value)
        {
            // Only the sign of value is used by the getters; it is not saved until Save runs.
            JSA.Invert_H_L = value;
        }
        public void SetVLInvert(float value)
        {
            JSA.Invert_V_L = value;
        }
        public void SetHRInvert(float value)
        {
            JSA.Invert_H_R = value;
        }
        public void SetVRInvert(float value)
        {
            JSA.Invert_V_R = value;
        }
        public void SetHDInvert(float value)
        {
            JSA.Invert_H_D = value;
        }
        public void SetVDInvert(float value)
        {
            JSA.Invert_V_D = value;
        }


        /// <summary>
        ///  键盘或按键输入
        /// </summary>

        //键盘或按键是否按下
        public bool GetButton(string keycode)
        {
            // keycode is a logical name such as "A"; its stored value, for example
            // "Joystick1Button0", is parsed into a KeyCode on every call, so an unknown name or a
            // value that is not a KeyCode name throws instead of returning false.
            if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), JSA.AxisDic[keycode])))
            {
                return true;
            }
            return false;
        }


        //键盘或按键是否按下一次
        public bool GetButtonDown(string keycode)
        {
            // True only in the frame the mapped key goes down.
            if (Input.GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), JSA.AxisDic[keycode])))
            {
                return true;
            }

            return false;
        }


        //键盘或按键是否弹起
        public bool GetButtonUp(string keycode)
        {
            // True only in the frame the mapped key is released.
            if (Input.GetKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), JSA.AxisDic[keycode])))
            {
                return true;
            }

            return false;
        }


        //设置按键键值对
        public void SetButtonKeycode(string keycode, string value)
        {
            // Only remaps names already in the map; unknown names are ignored and no entry is
            // added. The value must be a KeyCode name for the button queries to parse it.
            if (JSA.AxisDic.ContainsKey(keycode))
            {
                JSA.AxisDic[keycode] = value;
            }
        }

        /// <summary>
        /// 数据 保存 加载
        /// </summary>

        //数据保存
        public void Save()
        {
            // Writes the whole JoyStickAxis, both the button map and the inversion values, so Load
            // restores both.
            string path = MethodLibrary.ApplicationPath();
           
            MethodLibrary.SaveData(JSA, path + "/InputData/", "InputData");
        }


        //数据加载
        public void Load()
        {
            string path = MethodLibrary.ApplicationPath();

            // The as cast yields null when nothing usable is loaded, which sends that case to the
            // fresh default below.
            JSA =  MethodLibrary.LoadData(path + "/InputData/", "InputData") as JoyStickAxis;

            if (JSA == null)
            {
                JSA = new JoyStickAxis();
            }

            // Only an empty map is seeded; a non-empty stored map is kept as it is, even when it
            // lacks some names.
            if (JSA.AxisDic.Count < 1)
            {
                JSA.AxisDic.Add(JoyStickAxis.A, KeyCode.Joystick1Button0.ToString());
                JSA.AxisDic.Add(JoyStickAxis.B, KeyCode.Joystick1Button1.ToString());
                JSA.AxisDic.Add(JoyStickAxis.X, KeyCode.Joystick1Button2.ToString());
                JSA.AxisDic.Add(JoyStickAxis.Y, KeyCode.Joystick1Button3.ToString());
                JSA.AxisDic.Add(JoyStickAxis.LT, KeyCode.Joystick1Button4.ToString());
                JSA.AxisDic.Add(JoyStickAxis.RT, KeyCode.Joystick1Button5.ToString());
                JSA.AxisDic.Add(JoyStickAxis.LB, KeyCode.Joystick1Button6.ToString());
                JSA.AxisDic.Add(JoyStickAxis.RB, KeyCode.Joystick1Button7.ToString());
                JSA.AxisDic.Add(JoyStickAxis.START, KeyCode.Joystick1Button8.ToString());
                JSA.AxisDic.Add(JoyStickAxis.SELECT, KeyCode.Joystick1Button9.ToString());
                // Axis names get empty values: they are read through the axis getters, and asking
                // GetButton for them would fail to parse.
                JSA.AxisDic.Add(JoyStickAxis.H_L, string.Empty);
                JSA.AxisDic.Add(JoyStickAxis.V_L, string.Empty);
                JSA.AxisDic.Add(JoyStickAxis.H_R, string.Empty);
                JSA.AxisDic.Add(JoyStickAxis.V_R, string.Empty);
                JSA.AxisDic.Add(JoyStickAxis.H_D, string.Empty);
                JSA.AxisDic.Add(JoyStickAxis.V_D, string.Empty);

                Debug.Log("初始化字典");
            }

            Debug.Log("JoyStick:数据加载完成！Length=" + JSA.AxisDic.Count);
        }
	}

	//数据结构
	[Serializable]
	public class JoyStickAxis
	{
		/// <summary>
		/// These strings are the map keys; the axis ones match the names the axis getters pass to
		/// Input.GetAxis.
		/// </summary>
		public const string A = "A";
		public const string B = "B";
		public const string X = "X";
		public const string Y = "Y";
		public const string LT = "LT";
		public const string RT = "RT";
		public const string LB = "LB";
		public const string RB = "RB";
		public const string START = "START";
		public const string SELECT = "SELECT";
		public const string H_L = "H_L";
		public const string V_L = "V_L";
		public const string H_R = "H_R";
		public const string V_R = "V_R";
		public const string H_D = "H_D";
		public const string V_D = "V_D";

		/// <summary>
		/// Keys are the constants above; values are KeyCode names, or empty for axes.
		/// </summary>
		public Dictionary <string, string> AxisDic = new Dictionary<string, string>();

        //轴反转
        public float Invert_H_L = 1;
        /// <summary>
        /// Like Invert_H_L, each defaults to 1, meaning no flip; any negative value flips that
        /// axis.
        /// </summary>
        public float Invert_V_L = 1;
        public float Invert_H_R = 1;
        public float Invert_V_R = 1;
        public float Invert_H_D = 1;
        public float Invert_V_D = 1;
    }
}
