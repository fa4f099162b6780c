using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SelriRex
{
	/// <summary>
	/// Avatar pictures by URL. A picture is kept in memory and saved under persistentDataPath + "/photos",
	/// named by the MD5 of its URL. One not there yet is downloaded once; when it arrives, UpdatePicByUrl
	/// carries its URL to the views that show it. Made on first use when the scene holds none, and kept across
	/// scene loads.
	/// </summary>
	public class PicCacheDownloader : MonoBehaviour
	{
		static PicCacheDownloader _instance;
		readonly Dictionary<string, Texture2D> _pics = new Dictionary<string, Texture2D>();
		readonly HashSet<string> _loading = new HashSet<string>();

		public static PicCacheDownloader Instance
		{
			get
			{
				if (_instance == null)
				{
					new GameObject("PicCacheDownloader").AddComponent<PicCacheDownloader>();
				}
				return _instance;
			}
		}

		void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// The picture when it is cached, else null; an empty URL has no picture.
		/// </summary>
		public Texture2D GetAvatarImage(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}
			Texture2D pic;
			if (_pics.TryGetValue(url, out pic))
			{
				return pic;
			}
			pic = LoadFromDisk(url);
			if (pic != null)
			{
				_pics[url] = pic;
				return pic;
			}
			if (_loading.Add(url))
			{
				StartCoroutine(Download(url));
			}
			return null;
		}

		IEnumerator Download(string url)
		{
			var www = new WWW(url);
			yield return www;
			// A failed download is tried again by a later GetAvatarImage.
			_loading.Remove(url);
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogWarning("PicCacheDownloader " + url + " " + www.error);
				yield break;
			}
			var bytes = www.bytes;
			var pic = new Texture2D(2, 2);
			if (!pic.LoadImage(bytes))
			{
				Debug.LogWarning("PicCacheDownloader not a picture " + url);
				yield break;
			}
			_pics[url] = pic;
			SaveToDisk(url, bytes);
			Messenger.Broadcast<string>(SocialEvents.UpdatePicByUrl.ToString(), url);
		}

		static string PathOf(string url)
		{
			return Application.persistentDataPath + SK.PathToSaveAvatars + "/" + Crypto.Md5Sum(url);
		}

		static Texture2D LoadFromDisk(string url)
		{
			var path = PathOf(url);
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				var pic = new Texture2D(2, 2);
				return pic.LoadImage(File.ReadAllBytes(path)) ? pic : null;
			}
			catch (Exception e)
			{
				Debug.LogWarning("PicCacheDownloader can't read " + path + " " + e.Message);
				return null;
			}
		}

		static void SaveToDisk(string url, byte[] bytes)
		{
			var path = PathOf(url);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, bytes);
			}
			catch (Exception e)
			{
				Debug.LogWarning("PicCacheDownloader can't save " + path + " " + e.Message);
			}
		}
	}
}
