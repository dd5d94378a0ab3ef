/*
 * Returns the current time as a number read from a remote time page. When anything goes wrong it
 * falls back to the local UTC clock in milliseconds since 1970. The call blocks until the web
 * request answers or fails, and the finally block closes the response and aborts the request on
 * every path.
 */
using UnityEngine;
using System;
using System.Net;
using System.IO;

namespace NetTime {
    /// <summary>
    /// 香港天文台获得网络时间
    /// </summary>
    public class SNTPTimeClient {
        //香港天文台 http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1
        // 返回值:1455759812000   1455759508    从短获取时间
        public static double GetNowTime() {
            double TimeStype = 0;
            WebRequest requestHeadLine = null;
            WebResponse response = null;
            try {
                //创建时间服务器的网络访问请求
                requestHeadLine = WebRequest.Create("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
                //接受时间服务器返回的时间
                response = requestHeadLine.GetResponse();
                string res = string.Empty;
                using (Stream resStream = response.GetResponseStream()) {
                    using (StreamReader r = new StreamReader(resStream, System.Text.Encoding.UTF8)) {
                        res = r.ReadToEnd();
                    }

                }
                // The body is split at '=' and the part after the first '=' is parsed; a body
                // without '=' throws here and takes the fallback.
                string[] parts = res.Split('=');
                double myTimeStype;
                double.TryParse(parts[1], out myTimeStype);

                if (myTimeStype != 0) {
                    TimeStype = myTimeStype;
                } else {
                    // When the parsed value is 0, this index is out of range, so the general catch
                    // below supplies the local time.
                    parts[0] = parts[parts.Length + 1];
                }

            }
            catch (System.Net.WebException) {
                TimeStype = (DateTime.UtcNow - new DateTime(1970,1,1,0,0,0,0)).TotalMilliseconds;
            } catch (Exception) {
                TimeStype = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
            } finally {
                //关闭本次连接
                if (response != null) { response.Close(); }
                //停止终止时钟同步请求
                if (requestHeadLine != null) { requestHeadLine.Abort(); }
            }
            return TimeStype;
        }
    }
}
