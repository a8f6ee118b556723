using UnityEngine;
using System.IO;

namespace welroRo
{
    // A billboard: shows the ad booked for its slot and counts the seconds it was on screen.
    public class torlaraAdObject : MonoBehaviour
    {
        public int torlaraSerialID;
        public float T;
        public string adCampaignImageName = "";
        private Renderer screen;

        void Start()
        {
            screen = GetComponent<Renderer>();
            string hermes = Application.persistentDataPath + "/" + PlayerPrefs.GetString("TORLARA_GAME_ID") + "/torlara/hermes/";
            if (!Directory.Exists(hermes))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(hermes))
            {
                string name = Path.GetFileName(file);
                if (name.Split('_')[0] == torlaraSerialID.ToString() && (name.EndsWith(".jpg") || name.EndsWith(".png")))
                {
                    Texture2D ad = new Texture2D(2, 2);
                    ad.LoadImage(File.ReadAllBytes(file));
                    screen.material.mainTexture = ad;
                    adCampaignImageName = name;
                    return;
                }
            }
        }

        void Update()
        {
            if (screen.isVisible)
            {
                T += Time.deltaTime;
            }
        }
    }
}
