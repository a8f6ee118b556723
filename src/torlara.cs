using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using System.Net;
using System;
using System.Collections.Generic;
using TorlaraJSON;
using System.Linq;

namespace welroRo
{
    public static class torlara
    {
        public static long ToUnixTime(this DateTime date)
        {
            return Convert.ToInt64((date - DateTime.UnixEpoch).TotalSeconds);
        }

        public static DateTime ToHumanTime(string unixTimeStamp)
        {
            DateTime dateTimeVal = DateTime.UnixEpoch;
            dateTimeVal = dateTimeVal.AddMilliseconds(Convert.ToDouble(unixTimeStamp));
            
            return dateTimeVal;
        }

        public static bool CheckDate(DateTime dateToCheck, DateTime startDate, DateTime endDate)
        {
            return dateToCheck >= startDate && dateToCheck < endDate;
        }

        static bool CheckAdParameters(string BillBoard, DateTime dateToCheck, DateTime startDate, DateTime endDate, string frequencyCap) 
        {
            bool c1 = dateToCheck >= startDate && dateToCheck < endDate;
            int n;
            int u = (int.TryParse(frequencyCap, out n) ? n : -1);
            bool c2;
            if (PlayerPrefs.HasKey("t_PO_" + BillBoard))
            {
                float viewtime = PlayerPrefs.GetFloat("t_PO_" + BillBoard);
                if ((int)(viewtime / 10f) < u)
                {
                    c2 = true;
                }
                else
                {
                    c2 = false;
                }
            }
            else
            {
                c2 = 0 < u;
            }
            

            if (c1 && c2)
            {
                return true;
            }
            else
            {
                return false;
            }
        
        }
        static void DownloadAds(string url, string localPath, string fileName)
        {
            string[] t = fileName.Split('_');
            DateTime stDate = ToHumanTime(t[1]);
            DateTime etDate = ToHumanTime(t[2]);
            DateTime cDate = DateTime.UtcNow;

            if (CheckDate(cDate, stDate, etDate))
            {
                string targetPath = localPath + fileName;
                if (!IsInsideFolder(localPath, targetPath))
                {
                    return;
                }
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(url, targetPath);
                }
            }

        }

        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(baseFull, StringComparison.Ordinal) && fullPath.Length > baseFull.Length;
        }
        static List<string> getIPInfo()
        {
            string urlAddress = "http://ip-api.com/line";
            try
            {
                WebRequest request = WebRequest.Create(urlAddress);
                using (WebResponse response = request.GetResponse())
                {
                    string result = new StreamReader(response.GetResponseStream()).ReadToEnd();

                    List<string> IPInfo = new List<string>();

                    foreach (string item in result.Split('\n'))
                    {
                        IPInfo.Add(item);
                    }

                    IPInfo.RemoveAt(14);

                    return IPInfo;
                }
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        static string dataPost(string url, NameValueCollection pairs)
        {
            byte[] response;
            using (WebClient client = new WebClient())
            {
                response = client.UploadValues(url, pairs);
            }
            return Encoding.UTF8.GetString(response);
        }

        static bool parseOfflineData(string GameID, List<string> ipInfo)
        {
            string url = "http://ads-server.example:8200/api/v3/oracle";
        
            string localPath = Application.persistentDataPath + "/" + GameID + "/torlara/prophet/" + GameID + ".txt";

            if (File.Exists(localPath))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(localPath))

                    {
                        string line;

                        while ((line = sr.ReadLine()) != null)
                        {
                            string[] ds = line.Split('|');
                            if (ds.Length > 0)
                            {
                                NameValueCollection pairs = new NameValueCollection();
                                
                                pairs.Add("Game_ID", GameID);
                                pairs.Add("DT_Stamp", ds[0]);
                                pairs.Add("Device_Type", ds[1]);
                                pairs.Add("IMEI", ds[2]);
                                pairs.Add("Device_Model", ds[3]);
                                pairs.Add("OS", ds[4]);
                                pairs.Add("GPT", ds[5]);
                                pairs.Add("LevelNo", ds[6]);
                                pairs.Add("t_PO_1", ds[7]);
                                pairs.Add("t_PO_2", ds[8]);
                                pairs.Add("t_PO_3", ds[9]);
                                pairs.Add("t_PO_4", ds[10]);
                                pairs.Add("t_PO_5", ds[11]);
                                pairs.Add("t_PO_6", ds[12]);
                                pairs.Add("t_PO_7", ds[13]);
                                pairs.Add("FB_GEN", ds[14]);
                                pairs.Add("FB_DOB", ds[15]);
                                

                                pairs.Add("IP", ipInfo[13]);
                                pairs.Add("Country", ipInfo[2]);
                                pairs.Add("StateProv", ipInfo[3]);
                                pairs.Add("City", ipInfo[5]);
                                pairs.Add("Latitude", ipInfo[7]);
                                pairs.Add("Longitude", ipInfo[8]);
                                dataPost(url, pairs);
                            }
                        }
                        sr.Close();
                        File.Delete(localPath);
                    }
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            else
            {
                return true;
            }
        }

        static bool CheckIfGameIsBooked (string GameID)
        {
            
            var listOfFiles = Directory.GetFiles(Application.persistentDataPath + "/" + GameID + "/torlara/hermes/", "*.*", SearchOption.AllDirectories).Where(s => s.EndsWith(".jpg") || s.EndsWith(".png")).ToArray();

            if (listOfFiles.Length > 0)
            {
                foreach (string file in listOfFiles)
                {
                    string[] parts = file.Split('/');
                    int lastInd = parts.Length - 1;
                    string last = parts[lastInd];

                    string[] filePrams = last.Split('_');

                    string billBoardName = filePrams[0];
                    string sT = filePrams[1];
                    string eT = filePrams[2];
                    string fCap = Path.GetFileNameWithoutExtension(filePrams[4]);

                    DateTime stdt = ToHumanTime(sT);
                    DateTime endt = ToHumanTime(eT);
                    DateTime tt = DateTime.UtcNow;

                    if(!CheckAdParameters(billBoardName,tt,stdt,endt,fCap))
                        File.Delete(file);
                }
                var listOfFiles1 = Directory.GetFiles(Application.persistentDataPath + "/" + GameID + "/torlara/hermes/");
                if (listOfFiles1.Length > 0)
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }

        }

        static bool GetAdsFromServer (string GameID, string localAdsDirPath)
        {
            string url = "http://ads-server.example:8200/api/v3/hermes";

            string imei_ID = SystemInfo.deviceUniqueIdentifier.ToString();

            NameValueCollection pairs = new NameValueCollection();

            pairs.Add("Game_ID", GameID);
            pairs.Add("IMEI", imei_ID);

            string result;
            try
            {
                result = dataPost(url, pairs);
            }
            catch (WebException)
            {
                return false;
            }
            var m = JSON.Parse(result);

            if (m["message"] != "no ads to serve")
            {

                var total_images = m["total_images"];

                int N = int.Parse(total_images);

                for (int i = 0; i < N; i++)
                {
                    string adImageUrl = m["images"][i]["image"];
                    string[] sAry = adImageUrl.Split('/');

                    string imageName = sAry[sAry.Length - 1];
                    DownloadAds(adImageUrl, localAdsDirPath, imageName);
                }


                return true;
            }
            return false;
        }

        static string[] AppList ()
        {
            string[] apps = new string[0];
#if UNITY_ANDROID
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
            using (AndroidJavaObject installed = packageManager.Call<AndroidJavaObject>("getInstalledApplications", 0))
            {
                apps = new string[installed.Call<int>("size")];
                for (int i = 0; i < apps.Length; i++)
                {
                    using (AndroidJavaObject app = installed.Call<AndroidJavaObject>("get", i))
                    {
                        apps[i] = app.Get<string>("packageName");
                    }
                }
            }
#endif
            return apps;
        }

        public static string InitializeTorlara(string GameID, bool IsLevelBasedGame)
        {


            PlayerPrefs.SetString("TORLARA_GAME_ID", GameID);

            if (IsLevelBasedGame)
            {
                PlayerPrefs.SetInt("TORLARA_ISBG", 1);
            }
            else
            {
                PlayerPrefs.SetInt("TORLARA_ISBG", 0);
            }

            
            string localAdsDirPath = Application.persistentDataPath + "/"+ GameID  + "/torlara/";

            if (!Directory.Exists(localAdsDirPath))
            {
                Directory.CreateDirectory(localAdsDirPath + "hermes/");
                Directory.CreateDirectory(localAdsDirPath + "prophet/");
            }
            List<string> IpInfo = getIPInfo();
            if (IpInfo.Count == 0) {
                return "success";
            }
            bool parseSuccess = parseOfflineData(GameID, IpInfo);
            if (!parseSuccess)
            {
                return "success";
            }
            else
            {
                bool booked = CheckIfGameIsBooked(GameID);
                if (!booked)
                {

                    bool fetched = GetAdsFromServer(GameID, localAdsDirPath + "hermes/");
                    if (fetched)
                    {
                        string[] applist = AppList();
                        if (applist.Length > 0)
                        {
                            string installed_apps = "";
                            for (int i = 0; i < applist.Length; i++)
                            {
                                if (i < applist.Length-1)
                                {
                                    installed_apps = installed_apps + applist[i] + ",";
                                }
                                else
                                {
                                    installed_apps += applist[i];
                                }

                            }
                            string url = "http://ads-server.example:8200/api/v3/apollon";

                            string imei_ID = SystemInfo.deviceUniqueIdentifier.ToString();

                            NameValueCollection pairs = new NameValueCollection();

                            pairs.Add("Game_ID", GameID);
                            pairs.Add("DT_Stamp", torlara.ToUnixTime(DateTime.UtcNow).ToString());
                            pairs.Add("IMEI", imei_ID);
                            pairs.Add("InstalledApps", installed_apps);
                       
                            string result = dataPost(url, pairs);

                            var m = JSON.Parse(result);
                            if (m["message"] == "success")
                                return "success";
                            else
                                return "success";
                        }
                        else
                        {
                            return "success";
                        }
                    }
                    else
                    {
                        return "success";
                    }
                    
                }
                else
                {
                    return "success";
                }
            }
        }
    }
}
