/*
 * Fetches database counts and item JSON by calling an Android Java class through JNI; on any other
 * platform each getter returns fixed sample values instead.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 调用安卓service中的方法，返回数据库相应信息
/// </summary>
public class DBControl
{
   //返回行号
   public static int getItemCount(string tableName) {
	   if (Application.platform == RuntimePlatform.Android) {
		   using AndroidJavaObject jo = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
		   int size =jo.Call<int>("getItemCount", tableName);
		  
		   return size;
	   }
	   // Fixed count returned when not running on Android.
	   return 10;
	   
   }
   
   //返回每个类型返回行数的信息
   public static string getMultiItemCount(string multiTableName) {
	   if (Application.platform == RuntimePlatform.Android) {
		   using AndroidJavaObject jo = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
		   string multiSize =jo.Call<string>("getMultiItemCount", multiTableName);
		  
		   return multiSize;
	   }
	   return "10:9:20:10:7";
   }
   
   //返回json串
   public static string getItem(KeyValuePair<string,int> kvp)
   {
	   if (Application.platform == RuntimePlatform.Android) {
		   using AndroidJavaObject jo = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
		   string result = jo.Call<string>("getItem", kvp.Key, kvp.Value);
		   
		   return result;
	   } 
	   string test = "{\"id\":\"id\",\"image\":\"local:rw06\",\"answer\":\"这里是答案\"}";
	   return test;
   }
   /// <summary>
   /// Builds a new Java object on each call, passes any method name and arguments straight through,
   /// and returns the string result.
   /// </summary>
   public static string SafeCall(string method, params object[] args)
    {
	   AndroidJavaObject jo = new AndroidJavaObject("com.sytatra.unitycontrol.Control");
	   return jo.Call<string>(method, args);
    }
}
