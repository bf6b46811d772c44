/*
 * Lets the user place a photo over a face template and bake the result into a face texture for the
 * player or the enemy of a photo match. OnEnter reads the tuning constants and picks the player or
 * enemy slot of PhotoMatchManager by isEditingPlayer. It then restores that slot's saved layout,
 * or loads the photo from its stored path, and subscribes to the album chooser until OnExit. Touch
 * drags, tap and hold buttons and the rotate/scale helpers move the photo widget. OnClickSubmit
 * then calls MakeTexture, which resamples the photo through the widget's transform, and stores a
 * new EditData before going back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 얼굴 사진을 화면에 보여줌
/// </summary>
public class UIPhotoeditPanel: UIPanelActivity
{
	/// <summary>
	/// One face template, selected when both skinColorName and bodyTypeName match the current
	/// selection.
	/// </summary>
	[System.Serializable]
	private struct FaceData
	{
		public string skinColorName;
		public string bodyTypeName;
		public int faceId;
		public Texture2D referenceTexture;
		public Texture2D baseTexture;
		
		public Texture2D blueGuideTexture;
		public Texture2D redGuideTexture;
		public Texture2D noneTexture;
	}

	/// <summary>
	/// Upper limit on a scaled widget width or height; ScaleAround ignores any step that would
	/// exceed it.
	/// </summary>
	private const int MAX_PIXEL = 1000000;

	[SerializeField]
	private UIInput nameInput;
	
	[SerializeField]
	private UIButton submitButton;

	[SerializeField]
	private UITexture guide;

	[SerializeField]
	private UITexture background;

	[SerializeField]
	private UITexture type;

	[SerializeField]
	private UITexture none;

	[SerializeField]
	private GameObject editObject;

	[SerializeField]
	private UITexture editingTexture;

	[SerializeField]
	private List<FaceData> faceDatas;

	/// <summary>
	/// Saved layout being restored. It is cleared when a different photo is picked, so the new
	/// photo gets a fresh layout.
	/// </summary>
	private PhotoMatchManager.EditData	editData;

	// 수정 중인 이미지에 대한 정보
	private string tempImagePath;
	/// <summary>
	/// Path of the photo currently shown; tempImagePath holds the path of a load still in progress.
	/// </summary>
	private string imagePath;

	private Texture2D referenceTexture;
	private Texture2D baseTexture;
	/// <summary>
	/// Defaults used until saved data or a matching FaceData replaces them.
	/// </summary>
	private int faceId = 1016;
	private string skinColorName = "coc";
	private string bodyTypeName = "s01";

	public override void OnEnter ()
	{
		base.OnEnter( );
		
		// Edit controls start hidden and submit disabled until a photo is actually shown.
		SetPhotoLoaded(false);

		rotateRate = MonoSingleton<Constants>.instance.FacialSkinRotateRate;
		scaleRate = MonoSingleton<Constants>.instance.FacialSkinScaleRate;
		autoAdjustHoldTime = MonoSingleton<Constants>.instance.AutoAdjustHoldTime;

		// The same panel edits either side, so the slot is chosen by isEditingPlayer, which the
		// match panel sets before coming here.
		var editData = MonoSingleton<PhotoMatchManager>.instance.isEditingPlayer ? 
						MonoSingleton<PhotoMatchManager>.instance.playerData : 
						MonoSingleton<PhotoMatchManager>.instance.enemyData;

		if(editData != null)
		{
			this.editData = editData;
			
			if(!string.IsNullOrEmpty(editData.skinColorName))
			{
				skinColorName = editData.skinColorName;
			}
			
			if(!string.IsNullOrEmpty(editData.bodyTypeName))
			{
				bodyTypeName = editData.bodyTypeName;
			}

			if(!string.IsNullOrEmpty(editData.characterName) && nameInput != null)
			{
                nameInput.value = editData.characterName;
            }
			else
			{
				SetDefaultName();
			}

			// With no cached texture, the photo is reloaded from its path; the saved layout in
			// this.editData is reapplied once the load succeeds.
			if(editData.originalTexture == null)
			{
				OnGetImageSuccess(editData.imagePath);
			}
			else
			{
				editingTexture.mainTexture = editData.originalTexture;
				editingTexture.cachedTransform.localPosition = editData.localPosition;
				editingTexture.cachedTransform.localRotation = Quaternion.Euler(editData.localRotation);
				editingTexture.width = Mathf.RoundToInt(editData.size.x);
				editingTexture.height = Mathf.RoundToInt(editData.size.y);
				imagePath = editData.imagePath;

				SetPhotoLoaded(true);
			}
		}
		else
		{
			SetDefaultName();

			this.editData = null;
			editingTexture.mainTexture = null;
			ResetPosition();
		}

		// Applies the template for the current skin and body names and updates the selector items.
		OnFaceChange();

		// The chooser result arrives asynchronously; OnExit removes this handler so a closed panel
		// does not receive it.
		EtceteraAndroidManager.albumChooserSucceededEvent += OnGetImageSuccess;
	}

	public override void OnExit ()
	{
		base.OnExit();

		EtceteraAndroidManager.albumChooserSucceededEvent -= OnGetImageSuccess;
	}

	public void OnClickSubmit()
	{
		// 입력 에러면 반환하는 실패 팝업을 띄움, 이때 텍스트는 .xml에서 가져오기
		if(!IsValidInput(nameInput.value))
		{
			SetDefaultName();
			var toast = Champion.UI.Toast.Create(Evdebex.StringTable.StringTable.Instance.GetItem("Toast_PhotoMatch_WrongUserName"));

			toast.Show();

			return;
		}
		
		// With no photo loaded nothing is saved, and the panel only goes back.
		if(editingTexture.mainTexture != null)
		{
			var texture = MakeTexture();
			
			var newData = new PhotoMatchManager.EditData()
			{
				faceTexture = texture,
				originalTexture = editingTexture.mainTexture as Texture2D,
				imagePath = imagePath,
				localPosition = editingTexture.cachedTransform.localPosition,
				localRotation = editingTexture.cachedTransform.localRotation.eulerAngles,
				size = new Vector3(editingTexture.width, editingTexture.height),
				faceId = faceId,
				bodyTypeName = bodyTypeName,
				skinColorName = skinColorName,
				characterName = nameInput != null ? nameInput.value : "name"
			};
			
			// A player save also clears isPlayerUseMyCharacter, so the match screen shows the
			// edited face rather than the user's own character.
			if(MonoSingleton<PhotoMatchManager>.instance.isEditingPlayer)
			{
				MonoSingleton<PhotoMatchManager>.instance.playerData = newData;
				MonoSingleton<PhotoMatchManager>.instance.SavePlayerData();
				MonoSingleton<PhotoMatchManager>.instance.isPlayerEdited = true;
				MonoSingleton<PhotoMatchManager>.instance.isPlayerUseMyCharacter = false;
			}
			else
			{
				MonoSingleton<PhotoMatchManager>.instance.enemyData = newData;

				MonoSingleton<PhotoMatchManager>.instance.SaveEnemyData();
				MonoSingleton<PhotoMatchManager>.instance.isEnemyEdited = true;
			}
		}

		MonoSingleton<GameManager>.instance.Back();
	}

	public void OnClickLoadPhoto()
	{
		// Dropping the saved layout makes the next picked photo start at its native size and
		// centred.
		editData = null;

		if(!AndroidPermissionsManager.IsPermissionGranted(AndroidPermissionsManager.STORAGE_PERMISSION))
		{
			// The album opens only from the grant callback; the denial callbacks do nothing, so a
			// refused permission leaves the panel unchanged.
			AndroidPermissionsManager.RequestPermission(
				new string[] {						
					AndroidPermissionsManager.STORAGE_PERMISSION 
				},
				new AndroidPermissionCallback(
					(permission) => {
						EtceteraAndroid.promptForPictureFromAlbum("image");
					},
					(permission) => { },
					(permission) => { }));
		}
		else
		{
			EtceteraAndroid.promptForPictureFromAlbum("image");
		}
	}


	public void OnSelectSkinColor(string skinColorName)
	{
		this.skinColorName = skinColorName;
		OnFaceChange();
	}

	public void OnSelectBodyType(string bodyTypeName)
	{
		this.bodyTypeName = bodyTypeName;
		OnFaceChange();
	}

	private void OnFaceChange()
	{
		// The first entry matching both names wins. If none matches, the previous textures and
		// faceId stay in place.
		for (int i = 0; i < faceDatas.Count; i++)
		{
			FaceData data = faceDatas[i];
			
			if(data.skinColorName == skinColorName && data.bodyTypeName == bodyTypeName)
			{
				faceId = data.faceId;
				referenceTexture = data.referenceTexture;
				baseTexture = data.baseTexture;
				guide.mainTexture = data.referenceTexture;
				type.mainTexture = MonoSingleton<PhotoMatchManager>.instance.isEditingPlayer ? 
								   data.redGuideTexture : data.blueGuideTexture;
				background.mainTexture = data.baseTexture;
				none.mainTexture = data.noneTexture;
				break;
			}
		}
		
		// Sends [bodyTypeName, skinColorName] to child components; skin selector items compare
		// index 1 to light their radio mark.
		BroadcastMessage("FaceChange", new string[] {bodyTypeName, skinColorName});
	}


	public void OnInputChange()
	{ 
		if(!IsValidInput(nameInput.value))
		{
			SetDefaultName();
			var toast = Champion.UI.Toast.Create(Evdebex.StringTable.StringTable.Instance.GetItem("Toast_PhotoMatch_WrongUserName"));

			toast.Show();
		}
	}

	// 가능한지 안가능한지 검증 // uiinput 값으로 검증
	private bool IsValidInput(string name)
	{
		// Accepts lengths from 2 to 16 inclusive. For example "Al" passes, while "A" or a
		// 17-character name fails.
		if((name.Length < 2) || (name.Length > 16) )
		{
			return false;
		}

		return true;
	}

	private void SetDefaultName()
	{
		if(nameInput != null)
		{
			nameInput.value = MonoSingleton<PhotoMatchManager>.instance.isEditingPlayer ?
			                  Evdebex.StringTable.StringTable.Instance.GetItem("Scene_PhotoMatch_DummyPlayerNameA") :
			                  Evdebex.StringTable.StringTable.Instance.GetItem("Scene_PhotoMatch_DummyPlayerNameB");
		}
	}

	/// <summary>
	/// Shows the edit widget and background and hides the placeholder when a photo is present, and
	/// enables submit only then.
	/// </summary>
	private void SetPhotoLoaded(bool isLoaded)
	{
		editObject.SetActive(isLoaded);
		background.gameObject.SetActive(isLoaded);
		none.gameObject.SetActive(!isLoaded);

		submitButton.isEnabled = isLoaded;
	}

	/// <summary>
	/// Overload taking a path and a texture: it records the path and then shares the
	/// texture-handling path below.
	/// </summary>
	private void OnGetImageSuccess(string path, Texture2D texture)
	{
		tempImagePath = path;
		OnGetImageSuccess(texture);
	}

	private void OnGetImageSuccess(Texture2D texture)
	{
		// A null path means the last load failed, so the current photo is kept.
		if(tempImagePath == null)
			return;

		// A saved layout only applies to the same file; any other path discards it.
		if(editData != null && editData.imagePath != tempImagePath)
			editData = null;

		if(editData != null)
		{
			editingTexture.mainTexture = texture;
			editingTexture.cachedTransform.localPosition = editData.localPosition;
			editingTexture.cachedTransform.localRotation = Quaternion.Euler(editData.localRotation);
			editingTexture.width = Mathf.RoundToInt(editData.size.x);
			editingTexture.height = Mathf.RoundToInt(editData.size.y);
			editData.originalTexture = texture;
		}
		else
		{
			editingTexture.mainTexture = texture;
			// A fresh photo starts at its pixel size, for example 800x600, centred with no
			// rotation.
			editingTexture.width = texture.width;
			editingTexture.height = texture.height;
			ResetPosition();
		}
		
		imagePath = tempImagePath;
		SetPhotoLoaded(true);
	}
	
	private void OnGetImageFail(string message)
	{
		tempImagePath = null;
	}
	
	/// <summary>
	/// Loads the file at path into a texture. A null result or any exception clears tempImagePath
	/// through OnGetImageFail instead of showing a photo.
	/// </summary>
	private void OnGetImageSuccess(string path)
	{
		try
		{
			tempImagePath = path;
			Texture2D receivedTexture = EtceteraAndroid.textureFromFileAtPath(path);
			
			if(receivedTexture == null)
			{
				var errorMessage = "loaded texture is null";
				OnGetImageFail(errorMessage);
			}
			else
			{
				OnGetImageSuccess(receivedTexture);
			}
		}
		catch (System.Exception ex)
		{
			OnGetImageFail(ex.ToString());
		}
	}

	#region auto adjust
	// Hold 입력 인식을 위한 변수
	private bool areaTouched;
	private float areaTouchTime;
	private bool doingTranslation;
	private Vector3 prevPosition;
	private System.Action pressedAction;
	private float pressStartTime;
	private float rotateRate;
	private float scaleRate;
	private float autoAdjustHoldTime;
	
	public bool enableTouchInputs
	{
		get
		{
			// Time.time does not change within a frame, so this is true only in the frame in which
			// OnTouchArea last ran; a touch must begin then to start a drag.
			return areaTouched && Time.time <= areaTouchTime;
		}
	}

	private void FixedUpdate()
	{
		// 일정 시간 이후 자동 조정 이벤트
		if(pressedAction != null && Time.time > pressStartTime + autoAdjustHoldTime)
		{
			pressedAction();
		}
	}

	private void LateUpdate()
	{
		// 평면 내 Translation
		ProcessTouch();
	}

	private void ProcessTouch()
	{
		var touches = Input.touches;
		// Only the first touch is handled; the break ends the loop after one iteration.
		foreach(var touch in touches)
		{
			if(enableTouchInputs && touch.phase == TouchPhase.Began)
			{
				doingTranslation = true;
				prevPosition = touch.position;
			}
			else if(doingTranslation && touch.phase == TouchPhase.Moved)
			{
				var delta = new Vector3(touch.position.x, touch.position.y, 0f) - prevPosition;
				// Converts screen pixels into UI root units. For example, with manualWidth 720 on
				// a 1440-pixel-wide screen, a 10-pixel drag moves the widget 5 units.
				delta = new Vector3(
					delta.x * editingTexture.root.manualWidth / Screen.width,
					delta.y * editingTexture.root.activeHeight / Screen.height,
					0f
					);

				prevPosition = touch.position;
				Translate(editingTexture.cachedTransform, delta);
			}
			else if(doingTranslation && touch.phase == TouchPhase.Ended)
			{
				doingTranslation = false;
			}

			break;
		}
	}

	public void OnTouchArea()
	{
		areaTouched = true;
		areaTouchTime = Time.time;
	}

	public void ResetPosition()
	{
		editingTexture.cachedTransform.localPosition = Vector3.zero;
		// Sets world rotation, not local rotation, back to zero.
		editingTexture.cachedTransform.rotation = Quaternion.Euler(0, 0, 0);
	}

	#endregion

	#region rotate and scale
	/// <summary>
	/// Scales the widget size by scale while keeping its offset from pivot proportional. With pivot
	/// zero, a widget at (10,0) scaled by 1.05 ends at (10.5,0).
	/// </summary>
	private static void ScaleAround(UIWidget widget, Vector3 pivot, float scale)
	{
		// 픽셀 수 검사
		if((scale * widget.width > MAX_PIXEL) ||
		   (scale * widget.height > MAX_PIXEL))
		{
			return;
		}
		
		// 폭, 높이가 정수로 표현될 수 없다면, flexible 하다면 추가 연산 불필요
		if(Mathf.RoundToInt( Mathf.RoundToInt(scale * widget.width) * (1/scale) ) == Mathf.RoundToInt(scale * widget.width) ||
		   Mathf.RoundToInt( Mathf.RoundToInt(scale * widget.height) * (1/scale) ) == Mathf.RoundToInt(scale * widget.height))
		{
			return;
		}
		
		var trans = widget.transform;
		var translation = pivot - trans.localPosition;
		var delta = trans.localPosition - pivot;
		
		Translate(trans, translation);
		widget.width = Mathf.RoundToInt(scale * widget.width);
		widget.height = Mathf.RoundToInt(scale * widget.height);
		delta *= scale;
		Translate(trans, delta);
	}
	
	/// <summary>
	/// Rotates the widget about its own z axis by angle degrees and rotates its offset from pivot
	/// by the same angle. With pivot zero, a widget at (10,0) rotated 90 degrees ends near (0,10).
	/// </summary>
	private static void RotateAround(UIWidget widget, Vector3 pivot, float angle)
	{
		var trans = widget.transform;
		var translation = pivot - trans.localPosition;
		var delta = trans.localPosition - pivot;
		
		Translate(trans, translation);
		trans.Rotate(new Vector3(0.0f, 0.0f, 1.0f), angle);
		delta = Quaternion.Euler(0, 0, angle) * delta;
		Translate(trans, delta);
	}
	
	private static void Translate(Transform tranform, Vector3 translation)
	{
		tranform.localPosition += translation;
	}
	
	/// <summary>
	/// Builds a base-sized ARGB32 texture. For each output pixel (i,j), taken relative to the
	/// centre, it undoes the widget's offset, scale and rotation to find a pixel in the photo.
	/// Pixels outside the photo take the base colour.
	/// </summary>
	private Texture2D MakeTexture()
	{
		Texture2D texture = new Texture2D(baseTexture.width, baseTexture.height, TextureFormat.ARGB32, false);
		Texture2D editingTexture = this.editingTexture.mainTexture as Texture2D;
		
		if((editingTexture.format != TextureFormat.ARGB32) && !SystemInfo.SupportsTextureFormat(editingTexture.format))
		{
			return texture;
		}
		
		// The inverse of the widget's z rotation, so output space is rotated back into the photo's
		// own axes.
		var rot = Quaternion.Euler(0, 0, -this.editingTexture.transform.localRotation.eulerAngles.z);
		var pos = -this.editingTexture.transform.localPosition;
		
		// Converts output-pixel offsets to photo pixels. Output pixels map to guide units through
		// guide/output, and guide units map to photo pixels through photoSize/widgetSize.
		var scaleX = (float)editingTexture.width / texture.width * guide.width / this.editingTexture.width;
		var scaleY = (float)editingTexture.height / texture.height * guide.height / this.editingTexture.height;
		// Guide units to output pixels. For example, a 512-pixel base with a 256-unit guide gives
		// 2, so a widget at x=10 shifts sampling by 20 pixels.
		var pivotScaleX = (float)texture.width / guide.width;
		var pivotScaleY = (float)texture.height / guide.height;
		
		for(int i = 0; i < texture.width; i++)
		{
			for(int j = 0; j < texture.height; j++)
			{
				var uv = new Vector3(i - texture.width / 2, j - texture.height / 2);
				
				// 원점 이동
				uv += new Vector3(pos.x * pivotScaleX, pos.y * pivotScaleY, pos.z);

				// 배율
				uv = new Vector3(uv.x * scaleX, uv.y * scaleY, uv.z);
				
				// 회전 보정
				uv = rot * uv;
				
				// 원점 복원
				var uvI = Mathf.RoundToInt(uv.x + editingTexture.width / 2);
				var uvJ = Mathf.RoundToInt(uv.y + editingTexture.height / 2);
				var color = editingTexture.GetPixel(uvI, uvJ);
				
				var baseColor = baseTexture.GetPixel(i, j);
				// 범위 밖인 경우 예외
				if(uvI >= editingTexture.width || uvI < 0 ||
				   uvJ >= editingTexture.height || uvJ < 0)
					color = baseColor;
				
				// The reference is sampled at the same relative spot even when its size differs
				// from the base.
				var referenceColor = referenceTexture.GetPixel(i * referenceTexture.width / baseTexture.width, j * referenceTexture.height / baseTexture.height);
				// The reference is laid over the photo by its own alpha, and that result is then
				// laid over the base by the result's alpha.
				var blendColor = Color.Lerp(color, referenceColor, referenceColor.a);
				blendColor = Color.Lerp(baseColor, blendColor, blendColor.a);
				
				texture.SetPixel(i, j, blendColor);
			}
		}
		
		// SetPixel changes stay on the CPU copy until Apply uploads them.
		texture.Apply();
		
		return texture;
	}

	public void OnRotateCW()
	{
		RotateAround(editingTexture, Vector3.zero, -rotateRate);
	}

	public void OnRotateCCW()
	{
		RotateAround(editingTexture, Vector3.zero, rotateRate);
	}

	public void OnScaleUp()
	{
		// scaleRate is a percentage, so a rate of 5 gives factors of 1.05 here and 0.95 in
		// OnScaleDown.
		ScaleAround(editingTexture, Vector3.zero, (100 + scaleRate) / 100.0f);
	}

	public void OnScaleDown()
	{
		ScaleAround(editingTexture, Vector3.zero, (100 - scaleRate) / 100.0f);
	}

	/// <summary>
	/// The Press methods only arm a repeating action for FixedUpdate; the single step on click
	/// comes from the matching On method.
	/// </summary>
	public void PressRotateCCW()
	{
		pressStartTime = Time.time;
		pressedAction = OnRotateCCW;
	}

	public void PressRotateCW()
	{
		pressStartTime = Time.time;
		pressedAction = OnRotateCW;
	}
	
	public void PressScaleUp()
	{
		pressStartTime = Time.time;
		pressedAction = OnScaleUp;
	}

	public void PressScaleDown()
	{
		pressStartTime = Time.time;
		pressedAction = OnScaleDown;
	}

	public void EndPress()
	{
		// MaxValue keeps the FixedUpdate time test false until the next press.
		pressStartTime = float.MaxValue;
		pressedAction = null;
	}

	#endregion

}
