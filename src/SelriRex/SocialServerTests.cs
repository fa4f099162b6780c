/*
 * Debug panel of IMGUI buttons for exercising SocialServer calls with generated users. Register
 * Fakes creates CountFakes local users and registers them one per second. Register soc
 * re-registers the same users as Vk. Friends sends each user a random subset of the others as
 * friends, and Get FScores asks for each user's scores on levels 1 to 15. Other buttons send
 * single requests using the inspector's ReqId, ManualToken or ManualToken2. The multi-user steps
 * run as coroutines over the shared Fakes list, so registering must come first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace SelriRex 
{
	public class SocialServerTests : MonoBehaviour {
		/// <summary>
		/// Serializable, so Unity can show the Fakes list and its users in the inspector.
		/// </summary>
		[Serializable]
		public class TestRegUsers 
		{
			public SocialTypes FakeSocial;
			public string FakeUserSocId;
			public string FakeToken;

			public TestRegUsers(SocialTypes sc = SocialTypes.Vk)
			{
				// Integer Range excludes its upper bound, so ids run from 0 to 999999998 as
				// decimal strings; two fakes can draw the same id.
				FakeUserSocId = UnityEngine.Random.Range(0, 999999999).ToString();
				FakeToken = SocialServer.GenerateKey();
				FakeSocial = sc;
			}
		}

		public int Lvl;
		public int Hscore;
		public int CountFakes = 5;
		public string ManualToken;
		public string ManualToken2;
		public int ReqId = 0;
		public string FriendVKIdForRequest;
		public List<TestRegUsers> Fakes = new List<TestRegUsers>();
		public List<string> FriendsIds = new List<string>();

		void OnGUI()
		{
			// Buttons are 100 by 100 pixels, stacked down columns at x 0, 100 and 200; each block
			// runs in the frame its button is clicked.
			if(GUI.Button(new Rect(100, 0, 100,100), "Register\n Fakes"))
			{
				RegisterFakes();
			}

			if(GUI.Button(new Rect(100, 100, 100,100), "Register soc\n Fakes"))
			{
				StartCoroutine(RegFakesSoc ());
			}

			if(GUI.Button(new Rect(100, 200, 100,100), "Friends\n Fakes"))
			{
				StartCoroutine(SendFakeFriends());
			}

			if(GUI.Button(new Rect(100, 300, 100,100), "Add Scores\n Fakes"))
			{
			}
			
			if(GUI.Button(new Rect(100, 400, 100,100), "Get FScores\n Fakes"))
			{
				StartCoroutine(GetFakeScores());
			}
			
			if(GUI.Button(new Rect(0, 0, 100,100), "Send One \nHighScore"))
			{
			}
			
			if(GUI.Button(new Rect(0, 100, 100,100), "GetLevelTop"))
			{
			}
			
			if(GUI.Button(new Rect(0, 200, 100,100), "GetGlobalTop"))
			{
			}

			if(GUI.Button(new Rect(0, 300, 100,100), "GetPosOnLvl"))
			{
			}
			
			if(GUI.Button(new Rect(0, 400, 100,100), "GetGloablPos"))
			{
			}

			if(GUI.Button(new Rect(0, 500, 100,100), "Approve\n req"))
			{
				// Approving and declining use ManualToken2, while collecting and listing requests
				// use ManualToken.
				SocialServer.Instance.ApproveDisapproveRequest(ReqId, true, ManualToken2);
			}
			
			if(GUI.Button(new Rect(0, 600, 100,100), "Disapprove\n req"))
			{
				SocialServer.Instance.ApproveDisapproveRequest(ReqId, false, ManualToken2);
			}
			
			if(GUI.Button(new Rect(0, 700, 100,100), "GetAllMyApprovedReqt"))
			{
				SocialServer.Instance.GetAllMyApprovedReq(ManualToken);
			}
			
			if(GUI.Button(new Rect(0, 800, 100,100), "Collect Request"))
			{
				SocialServer.Instance.CollectRequest(ReqId, ManualToken);
			}
			
			if(GUI.Button(new Rect(0, 900, 100,100), "ZZZ"))
			{
				StartCoroutine (Test());
			}
			
			if(GUI.Button(new Rect(200, 0, 100,100), "Send Request\n Mass Fb"))
			{
				SocialServer.Instance.SendRequestMass(FriendsIds, SocialTypes.Fb, SocialRequest.Invite, ManualToken);
			}

			if(GUI.Button(new Rect(200, 100, 100,100), "Get Max\nFriends lvls"))
			{
				// Besides asking for friends' max levels, this button also sends the same mass
				// invite as the Send Request button.
				SocialServer.Instance.GetFriendsMaxLevels(null, ManualToken);
				SocialServer.Instance.SendRequestMass(FriendsIds, SocialTypes.Fb, SocialRequest.Invite, ManualToken);
			}
		}
		
		IEnumerator Test()
		{
			WWW www = new WWW ("https://api.gameserver.example/game/social/v1/INPUT.php");
			// Polls the request once per frame, logging each wait, then logs its error text.
			while (!www.isDone) 
			{
				Debug.Log("1");
				yield return new WaitForEndOfFrame();
			}
			Debug.Log(www.error);
		}
		
		void RegisterFakes()
		{
			StartCoroutine(RegFakes());
		}
		
		IEnumerator RegFakes()
		{
			for (var i = 0; i < CountFakes; i++) 
			{
				var fake = new SocialServerTests.TestRegUsers(SocialTypes.Local);
				Fakes.Add(fake);
				// Waiting on the nested coroutine spaces registrations one second apart. Fakes
				// keeps growing, so each click adds CountFakes more users.
				yield return StartCoroutine(RegFake(fake));
			}
		}
		
		IEnumerator RegFakesSoc()
		{
			foreach (var user in Fakes) 
			{
				// Changes the stored social type in place, so later steps treat these users as Vk.
				user.FakeSocial = SocialTypes.Vk;
				yield return StartCoroutine(RegFake(user));
			}
		}
		
		IEnumerator RegFake(TestRegUsers fake)
		{
			SocialServer.Instance.RegisterOnServer(fake.FakeToken, fake.FakeSocial, fake.FakeUserSocId.ToString());
			// A fixed one-second pause, not a wait on any server reply.
			yield return new WaitForSeconds(1f);
		}
		
		IEnumerator SendFakeFriends()
		{
			foreach (var fake in Fakes) 
			{
				SocialServer.Instance.RegisterAppFriends(null, CreateRandomFriendsList(fake), SocialTypes.Vk, fake.FakeToken);
				yield return new WaitForSeconds(1f);
			}
		}
		
		string[] CreateRandomFriendsList(TestRegUsers user)
		{
			List<string> friends = new List<string>();
			
			foreach (var fake in Fakes) 
			{
				// Range(0, 2) yields 0 or 1, so each other fake is included with even odds; with
				// five fakes, a user gets zero to four friends. The id comparison also skips any
				// other fake that shares the user's id.
				if(UnityEngine.Random.Range(0, 2) == 1 && fake.FakeUserSocId != user.FakeUserSocId)
				{
					friends.Add(fake.FakeUserSocId);
				}
			}
			return friends.ToArray();
		}
		
		IEnumerator GetFakeScores()
		{
			foreach (var fake in Fakes) 
			{
				// Every fake is asked for the same fixed list of levels 1 to 15.
				var lvls = new int[] {1,2,3,4,5,6,7,8,9,10,11,12,13,14,15};
				SocialServer.Instance.GetHighScoresOnLevels(lvls, fake.FakeToken);
				yield return new WaitForSeconds(1f);
			}
		}
	}
}
