/*
 * Plays a sequence of sprite-frame steps on one NGUI 2D sprite, and can slide the sprite along
 * local x during a step. PlayAnim resets the step, frame and repeat indexes, shows the sprite and
 * applies the first step's start pose. Update then swaps frames by elapsed time and moves the
 * sprite for steps with NeedMove. It goes to the next step when the frames or the move finish,
 * calling ApplyStepStart at each step change, and StopAnim hides the sprite after the last step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

	[ExecuteInEditMode]
	public class AnimationSprites : MonoBehaviour
	{
		[Serializable]
		public class ManualAnimation
		{
			public List<Sprite> SpriteList;
			/// <summary>
			/// Frames per second; Update swaps the frame once more than 1/FrameRate seconds pass,
			/// so 14 gives about 0.071 s per frame.
			/// </summary>
			public float FrameRate = 14f;
			/// <summary>
			/// Full passes over SpriteList before a step without movement ends.
			/// </summary>
			public int RepeatCount = 1;
			public bool NeedMove = false;
			/// <summary>
			/// Only the x parts of FromV3 and ToV3 steer the move; a zero FromV3 leaves the sprite
			/// where it is when the step starts.
			/// </summary>
			public Vector3 FromV3;
			public Vector3 ToV3;
			/// <summary>
			/// Distance along local x covered per second while moving.
			/// </summary>
			public float Speed;
			public bool IsInvertedSprite = false;

		}

		public List<ManualAnimation> ManAnimations;

		public UI2DSprite UnitySprite;

		public bool SortNow;
		public bool IsWork ;

		
		private float _timer;
		private int _spriteNum;
		private int _curAnimation;
		private int _repCount;
	private bool _isMoving;
	/// <summary>
	/// Last frame's x distance to the target; it starts at infinity so the first comparison always
	/// moves, and a rise means the sprite has passed ToV3.x.
	/// </summary>
	private float _prefDist=float.PositiveInfinity;

		/// <summary>
		/// Acts only in play mode because the class also runs in the editor; shows or hides the
		/// sprite to match IsWork.
		/// </summary>
		void Awake(){
			if (Application.isPlaying){
		

			if (UnitySprite != null) {
				NGUITools.SetActive(UnitySprite.gameObject,IsWork);
			}

			
			_curAnimation = 0;
			_spriteNum = 0;
			_repCount = 0;
			
			}
		}

		
		public void PlayAnim(){

			Debug.Log("PlayAnim");
			if (UnitySprite != null) {
				NGUITools.SetActive(UnitySprite.gameObject,true);
			}
			_curAnimation = 0;
			_spriteNum = 0;
			_repCount = 0;
			IsWork = true;

			ApplyStepStart();
		}

		/// <summary>
		/// Puts the sprite at the current step's start position and orientation.
		/// </summary>
		void ApplyStepStart(){
			// Mirrors the sprite with a negative x scale; the size 150 is the same in both cases.
			UnitySprite.transform.localScale=(ManAnimations[_curAnimation].IsInvertedSprite)? new Vector3(-150,150,150): new Vector3(150,150,150);
		// A zero FromV3 counts as having no start position.
		if (ManAnimations [_curAnimation].FromV3 != Vector3.zero) {
		
		
			UnitySprite.transform.localPosition=ManAnimations [_curAnimation].FromV3;
			
			}


		}
		public void StopAnim(){

			if (UnitySprite != null) {
				NGUITools.SetActive(UnitySprite.gameObject,false);
			}
			_curAnimation = 0;
			_spriteNum = 0;
			_repCount = 0;
			IsWork = false;
		
			
		}

		void Update ()
		{

			if (IsWork) {


			if(ManAnimations [_curAnimation].NeedMove){
				
					float currentDist=Mathf.Abs (ManAnimations [_curAnimation].ToV3.x-UnitySprite.transform.localPosition.x);
					// The distance grew since the last frame, so the sprite has overshot; x is
					// snapped to the target and the next step begins.
					if(_prefDist<currentDist){

						Debug.Log("UnitySprite.transform.localPosition.x "+UnitySprite.transform.localPosition.x +" ManAnimations[_curAnimation].ToV3.x "+ ManAnimations [_curAnimation].ToV3.x);
					UnitySprite.transform.localPosition=new Vector3(ManAnimations [_curAnimation].ToV3.x,UnitySprite.transform.localPosition.y,UnitySprite.transform.localPosition.z);
					
					
					
					_isMoving=false;
					_prefDist=float.PositiveInfinity;
						_curAnimation++;
						_repCount=0;
						_spriteNum=0;
						// The index may now equal the count; the check after this block stops the
						// animation in the same frame.
						if (_curAnimation < ManAnimations.Count) {
							ApplyStepStart();
						}
					}
					else{

						_prefDist=currentDist;
					_isMoving=true;
					// Moving from larger to smaller x gives a positive step, which the subtraction
					// below turns into a move left; From x 100, To x 0, Speed 50 and deltaTime
					// 0.02 move x from 100 to 99.
					float smooth=(ManAnimations [_curAnimation].FromV3.x-ManAnimations [_curAnimation].ToV3.x>0)?
						(ManAnimations [_curAnimation].Speed*Time.deltaTime):(ManAnimations [_curAnimation].Speed*Time.deltaTime*(-1));
					
					UnitySprite.transform.localPosition-=new Vector3(smooth,0,0);
					}

			
			}
			
			_timer += Time.deltaTime;
			if (_curAnimation >= ManAnimations.Count) {
				StopAnim();

				Debug.Log("IS END ANIMATION");
				return;
			}
		// Time left over past the interval is dropped because the timer is reset to zero.
		if (_timer > 1 / ManAnimations [_curAnimation].FrameRate) {
				_timer = 0;
				_spriteNum++;
				if (_spriteNum >= ManAnimations [_curAnimation].SpriteList.Count) {
					_repCount++;
					_spriteNum = 0;
				if (_repCount >= ManAnimations [_curAnimation].RepeatCount) {
					
						// A moving step keeps looping its frames while it moves; only the
						// overshoot branch above ends it.
						if(ManAnimations [_curAnimation].NeedMove && !_isMoving || !ManAnimations [_curAnimation].NeedMove)
						{
						_curAnimation++;
						_repCount = 0;
						_spriteNum = 0;
					
						
						if (_curAnimation >= ManAnimations.Count) {
								StopAnim();

								Debug.Log("IS END ANIMATION");


							return;
						}
					
					
					
						ApplyStepStart();

						}
					
				}
					
				}

				if (UnitySprite != null) {
			
			UnitySprite.sprite2D = ManAnimations [_curAnimation].SpriteList [_spriteNum];

				// Resizes the widget to the new sprite's pixel rectangle.
				UnitySprite.SetDimensions((int)UnitySprite.sprite2D.rect.width,(int)UnitySprite.sprite2D.rect.height);
				}
				
			
			}


			

			}
		}


		/// <summary>
		/// Culture-sensitive comparison of sprite names, usable with List.Sort.
		/// </summary>
		public static int SortByName (Sprite a, Sprite b) { return string.Compare (a.name, b.name); }
}
