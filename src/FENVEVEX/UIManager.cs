/*
 * Relays UI input to whatever code is subscribed to the static HashListener event, passing a key
 * and an argument array; with no subscribers the message is dropped.
 */
using UnityEngine;
using UnityEngine.UI;


namespace FENVEVEX
{
    public class UIManager : MonoBehaviour
    {
        public delegate void ButtonHandler(string key, object[] hash);
       

        public static event ButtonHandler HashListener;

        public static void MessageHashDistribute(string key, object[] hash)
        {

            if (HashListener != null)
                HashListener(key, hash);


        }

    }
}
