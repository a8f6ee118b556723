using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System;
using TorlaraJSON;
using System.Linq;
using System.Collections.Generic;

namespace welroRo
{
    public class PROPHET : MonoBehaviour
    {
        private string imei;
        private string devicetype;
        private string devicemodel;
        private string os;
        private string gpt;
        private string fbgender;
        private string fbdob;
        private string gameid;
        private bool send;
        private float playTime;
        public int LevelNumber;
        private int nextSceneToLoad;
        string[] tpo;

        private GameObject[] torlaraObjectsUnsorted;

        public class TorlaraObjectsList
        {
            private int billboardSerialID;
            private GameObject torlaraBillboard;
            private float viewTimeOfBillboard;
            private string billboardAdName;

            public int serialID
            {
                get { return billboardSerialID; }
                set { billboardSerialID = value; }
            }

            public GameObject torlaraObject
            {
                get { return torlaraBillboard; }
                set { torlaraBillboard = value; }
            }

            public float viewTime
            {
                get { return viewTimeOfBillboard; }
                set { viewTimeOfBillboard = value; }
            }

            public string adName
            {
                get { return billboardAdName; }
                set { billboardAdName = value; }
            }
        }

        public class TorlaraDataList
        {
            private int dataSerialID;
            private string dataAdName;
            private float t_sec;

            public int serialID
            {
                get { return dataSerialID; }
                set { dataSerialID = value; }
            }

            public string adName
            {
                get { return dataAdName; }
                set { dataAdName = value; }
            }

            public float time
            {
                get { return t_sec; }
                set { t_sec = value; }
            }
        }

        List<TorlaraObjectsList> TorlaraAdObjectsList = new List<TorlaraObjectsList>();
        List<TorlaraDataList> torlaraObjectData = new List<TorlaraDataList>();

        // Use this for initialization
        void Awake()
        {
            gameid = PlayerPrefs.GetString("TORLARA_GAME_ID");
            playTime = 0f;
            send = false;
            imei = SystemInfo.deviceUniqueIdentifier.ToString();
            devicetype = SystemInfo.deviceType.ToString();
            devicemodel = SystemInfo.deviceModel.ToString();
            os = SystemInfo.operatingSystem.ToString();
            fbgender = "";
            fbdob = "";

            tpo = new string[7];
        }

        void Start()
        {
            if (PlayerPrefs.GetInt("TORLARA_ISBG") == 0)
            {
                LevelNumber = 0;
            }
        }

        void FixedUpdate()
        {
            playTime += Time.fixedDeltaTime;
        }

        void OnGUI()
        {
            if (send)
            {
                dataTorlaraObjects();
                send = false;
            }
        }

        public void ProphetRequest(bool sendData, int sceneToLoad)
        {
            send = sendData;
            nextSceneToLoad = sceneToLoad;
        }

        void dataTorlaraObjects()
        {
            torlaraObjectsUnsorted = GameObject.FindGameObjectsWithTag("Torlara Ad Object");
            gpt = playTime.ToString();
            List<PROPHET.TorlaraObjectsList> torlaraAdObjTemp = new List<TorlaraObjectsList>();
            foreach (GameObject p_o in torlaraObjectsUnsorted)
            {
                int torlaraObjSerialID = p_o.GetComponent<torlaraAdObject>().torlaraSerialID;
                GameObject torlaraObj = p_o;
                float torlaraObjViewTime = p_o.GetComponent<torlaraAdObject>().T;
                string torlaraAdName = p_o.GetComponent<torlaraAdObject>().adCampaignImageName;

                PROPHET.TorlaraObjectsList p_o_l = new PROPHET.TorlaraObjectsList();

                p_o_l.serialID = torlaraObjSerialID;
                p_o_l.torlaraObject = torlaraObj;
                p_o_l.viewTime = torlaraObjViewTime;
                p_o_l.adName = torlaraAdName;

                torlaraAdObjTemp.Add(p_o_l);
            }

            // slot k at index k-1, an empty entry (serial 0) where no billboard has slot k
            TorlaraAdObjectsList = (from k in Enumerable.Range(1, 7)
                                  select torlaraAdObjTemp.Find(o => o.serialID == k) ?? new TorlaraObjectsList()).ToList();

            if (TorlaraAdObjectsList.Exists(e => e.serialID == 1))
            {
                tpo[0] = TorlaraAdObjectsList[0].adName + ">" + TorlaraAdObjectsList[0].viewTime;
                if (!PlayerPrefs.HasKey("t_PO_" + TorlaraAdObjectsList[0].serialID.ToString()))
                {
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[0].serialID.ToString(), TorlaraAdObjectsList[0].viewTime);
                }
                else
                {
                    float _temp = PlayerPrefs.GetFloat("t_PO_" + TorlaraAdObjectsList[0].serialID.ToString()) + TorlaraAdObjectsList[0].viewTime;
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[0].serialID.ToString(), _temp);
                }
            }
            else
            {
                tpo[0] = "null";
            }
            if (TorlaraAdObjectsList.Exists(e => e.serialID == 2))
            {
                tpo[1] = TorlaraAdObjectsList[1].adName + ">" + TorlaraAdObjectsList[1].viewTime;
                if (!PlayerPrefs.HasKey("t_PO_" + TorlaraAdObjectsList[1].serialID.ToString()))
                {
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[1].serialID.ToString(), TorlaraAdObjectsList[1].viewTime);
                }
                else
                {
                    float _temp = PlayerPrefs.GetFloat("t_PO_" + TorlaraAdObjectsList[1].serialID.ToString()) + TorlaraAdObjectsList[1].viewTime;
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[1].serialID.ToString(), _temp);
                }
            }
            else
            {
                tpo[1] = "null";
            }
            if (TorlaraAdObjectsList.Exists(e => e.serialID == 3))
            {
                tpo[2] = TorlaraAdObjectsList[2].adName + ">" + TorlaraAdObjectsList[2].viewTime;
                if (!PlayerPrefs.HasKey("t_PO_" + TorlaraAdObjectsList[2].serialID.ToString()))
                {
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[2].serialID.ToString(), TorlaraAdObjectsList[2].viewTime);
                }
                else
                {
                    float _temp = PlayerPrefs.GetFloat("t_PO_" + TorlaraAdObjectsList[2].serialID.ToString()) + TorlaraAdObjectsList[2].viewTime;
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[2].serialID.ToString(), _temp);
                }
            }
            else
            {
                tpo[2] = "null";
            }

            if (TorlaraAdObjectsList.Exists(e => e.serialID == 4))
            {
                tpo[3] = TorlaraAdObjectsList[3].adName + ">" + TorlaraAdObjectsList[3].viewTime;
                if (!PlayerPrefs.HasKey("t_PO_" + TorlaraAdObjectsList[3].serialID.ToString()))
                {
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[3].serialID.ToString(), TorlaraAdObjectsList[3].viewTime);
                }
                else
                {
                    float _temp = PlayerPrefs.GetFloat("t_PO_" + TorlaraAdObjectsList[3].serialID.ToString()) + TorlaraAdObjectsList[3].viewTime;
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[3].serialID.ToString(), _temp);
                }
            }
            else
            {
                tpo[3] = "null";
            }
            if (TorlaraAdObjectsList.Exists(e => e.serialID == 5))
            {
                tpo[4] = TorlaraAdObjectsList[4].adName + ">" + TorlaraAdObjectsList[4].viewTime;
                if (!PlayerPrefs.HasKey("t_PO_" + TorlaraAdObjectsList[4].serialID.ToString()))
                {
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[4].serialID.ToString(), TorlaraAdObjectsList[4].viewTime);
                }
                else
                {
                    float _temp = PlayerPrefs.GetFloat("t_PO_" + TorlaraAdObjectsList[4].serialID.ToString()) + TorlaraAdObjectsList[4].viewTime;
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[4].serialID.ToString(), _temp);
                }
            }
            else
            {
                tpo[4] = "null";
            }
            if (TorlaraAdObjectsList.Exists(e => e.serialID == 6))
            {
                tpo[5] = TorlaraAdObjectsList[5].adName + ">" + TorlaraAdObjectsList[5].viewTime;
                if (!PlayerPrefs.HasKey("t_PO_" + TorlaraAdObjectsList[5].serialID.ToString()))
                {
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[5].serialID.ToString(), TorlaraAdObjectsList[5].viewTime);
                }
                else
                {
                    float _temp = PlayerPrefs.GetFloat("t_PO_" + TorlaraAdObjectsList[5].serialID.ToString()) + TorlaraAdObjectsList[5].viewTime;
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[5].serialID.ToString(), _temp);
                }
            }
            else
            {
                tpo[5] = "null";
            }
            if (TorlaraAdObjectsList.Exists(e => e.serialID == 7))
            {
                tpo[6] = TorlaraAdObjectsList[6].adName + ">" + TorlaraAdObjectsList[6].viewTime;
                if (!PlayerPrefs.HasKey("t_PO_" + TorlaraAdObjectsList[6].serialID.ToString()))
                {
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[6].serialID.ToString(), TorlaraAdObjectsList[6].viewTime);
                }
                else
                {
                    float _temp = PlayerPrefs.GetFloat("t_PO_" + TorlaraAdObjectsList[6].serialID.ToString()) + TorlaraAdObjectsList[6].viewTime;
                    PlayerPrefs.SetFloat("t_PO_" + TorlaraAdObjectsList[6].serialID.ToString(), _temp);
                }
            }
            else
            {
                tpo[6] = "null";
            }
            StartCoroutine(OfflineInsertDocument());
        }

        IEnumerator OfflineInsertDocument()
        {
            fbgender = PlayerPrefs.GetString("FBGENDER");
            fbdob = PlayerPrefs.GetString("FBDOB");

            if (fbgender == "")
            {
                fbgender = "f55092ab";
            }

            if (fbdob == "")
            {
                fbdob = "f55092ab";
            }

            long currentTime = DateTime.UtcNow.ToUnixTime();

            string dataString = currentTime.ToString() + "|"
                + devicetype + "|"
                + imei + "|"
                + devicemodel + "|"
                + os + "|"
                + gpt + "|"
                + LevelNumber + "|"
                + tpo[0] + "|"
                + tpo[1] + "|"
                + tpo[2] + "|"
                + tpo[3] + "|"
                + tpo[4] + "|"
                + tpo[5] + "|"
                + tpo[6] + "|"
                + fbgender + "|"
                + fbdob + "|"
                + "\n";
            File.AppendAllText(Application.persistentDataPath + "/" + gameid + "/torlara/prophet/" + gameid + ".txt", dataString);
            yield return null;

            if (nextSceneToLoad != -1)
            {
                Application.LoadLevel(nextSceneToLoad);
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
