/*
 * Runs the achievements screen, where frogs with saved achievements can be opened to page through
 * their unlocked animations and save an avatar image. Awake hides every element. Start then builds
 * per-frog clip info, reveals frogs whose GameState entry is non-empty, wires handlers according
 * to whether any frog is unlocked, and starts first-visit hints. Clicking a frog plays a
 * disappear-then-appear sequence, activates its 3D animator and shows its paper. The paper frame
 * and the left/right buttons follow m_paperIndex within m_avatarAnim. The static TakeAchievement
 * appends a new achievement number to the same underscore-joined GameState string that this screen
 * reads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Feature: Экран достижений.
/// </summary>
public class AchievementScreen : Screen
{
	#region Internal classes

	/// <summary>
	/// Вспомогательная структура для хранения аннотации анимации.
	/// </summary>
	struct AnimInfo 
	{
		/// <summary>
		/// anim holds the last underscore-separated part of a clip name, and time holds the clip's
		/// duration in seconds, taken from m_animFrogLenght.
		/// </summary>
		public string anim;
		public float time;

		/// <summary>
		/// Initializes a new instance of the <see cref="AchievementScreen+AnimInfo"/> struct.
		/// </summary>
		/// <param name="anim">Anim.</param>
		/// <param name="time">Time.</param>
		public AnimInfo (string anim, float time) 
		{
			this.anim = anim;
			this.time = time;
		}
	}

	/// <summary>
	/// Лягушки
	/// </summary>
	public enum Frog { pink = 0, blue = 1, witch = 2, yellow = 3, }

	#endregion

	#region Fields

	/// <summary>
	/// The key is this prefix plus the frog's int value, for example "achievement_frog_1". Its
	/// value is an underscore-joined list of unlocked achievement numbers.
	/// </summary>
	const string c_frogStatePrefix = "achievement_frog_";

	[SerializeField]
	Button m_buttonAvatar,
		m_buttonBack, 
		m_buttonLeft, 
		m_buttonRight;
	[SerializeField]
	GameObject m_btnAvatarCaption;
	[SerializeField]
	TextMesh m_labelPagesIndicator;
	[SerializeField]
	ActiveZone m_zoneFrogAvatar;
	[SerializeField]
	List<ActiveZone> m_zoneFrog;
	
	[SerializeField]
	CompositionSequence m_animationFrogAppear;
	[SerializeField]
	List<CompositionSequence> m_animationFrogDisappear;
	[SerializeField]
	List<CompositionSequence> m_animationFrogElectric;
	[SerializeField]
	List<Sprite> m_layerEyeClose;
	[SerializeField]
	List<Sprite> m_layerEyeOpen;
	[SerializeField]
	List<Sprite> m_layerPaperFrog;

	[SerializeField]
	List<UnityEngine.Animator> m_animatorFrog;
	[SerializeField]
	List<UnityEngine.Animator> m_animatorFrogShadow;

	[SerializeField]
	List<AnimationClip> m_animFrogBlue,
	m_animFrogPink,
	m_animFrogWitch,
	m_animFrogYellow;
	/// <summary>
	/// Durations are keyed by the full clip name. AnimationInit fills the table and
	/// GetAnimationInfo looks names up in it.
	/// </summary>
	Dictionary<string, float> m_animFrogLenght;

	/// <summary>
	/// The outer index is the frog (pink 0, blue 1, witch 2, yellow 3) and the inner index is the
	/// achievement number.
	/// </summary>
	List<List<AnimInfo>> m_animFrog = new List<List<AnimInfo>>();

	/// <summary>
	/// Holds the achievement numbers unlocked for the shown frog, in the order they were saved.
	/// m_paperIndex indexes this list.
	/// </summary>
	List<int> m_avatarAnim = new List<int>();
	/// <summary>
	/// The value -1 means no frog has been opened yet. OnZoneFrogClick uses it to choose between a
	/// first show and a switch between frogs.
	/// </summary>
	int m_avatarIndex = -1,
	m_paperIndex;

	/// <summary>
	/// Stays true unless StartInit finds a non-empty saved state. ResponderInit and HintInit both
	/// branch on it.
	/// </summary>
	bool m_noAchievements = true;
	/// <summary>
	/// Keeps the last avatar sound so that HideAvatar can stop it when the frog is switched.
	/// </summary>
	AudioItem m_avatarSound;

	/// <summary>
	/// The tooltip label is created on zone enter and destroyed on zone leave.
	/// </summary>
	TextMesh m_labelMessage;

	GameContainer m_hintContainer;

	#endregion

	#region UI screen

	/// <summary>
	/// Начальное скрытие элементов экрана.
	/// </summary>
	public override void Awake ()
	{
		base.Awake();

		m_buttonBack.x -= App.ScreenOffset.x;

		// Buttons are made unclickable rather than hidden, and the page indicator is hidden, until
		// a frog's paper is shown.
		DisableButtons();

		m_zoneFrogAvatar.Hide();
		HideObjects(m_zoneFrog);
		m_animationFrogAppear.StopAndHide();
		HideObjects(m_animationFrogDisappear);
		HideObjects(m_animationFrogElectric);
		HideObjects(m_layerEyeOpen);
		HideObjects(m_layerPaperFrog);
		HideObjects(m_animatorFrog);
		HideObjects(m_animatorFrogShadow);

		AudioSystem.PlayInternoise("achievement/idle");
	}
	public override void Start ()
	{
		base.Start();

		IngamePanel.Hide();

		// The order matters. AnimationInit fills m_animFrog before anything indexes it, and
		// StartInit sets m_noAchievements, which ResponderInit and HintInit read.
		AnimationInit();
		StartInit();
		ResponderInit();
		HintInit();
	}
	public override void OnLeave ()
	{
		// Clears the input restriction that the hints may have set, so it does not outlive this
		// screen.
		App.SetTargetResponders(null);
		base.OnLeave();
	}
	/// <summary>
	/// Добавление обработчиков на элементы.
	/// </summary>
	void ResponderInit ()
	{
		m_buttonAvatar.onMouseEnter = OnBtnAvatarEnter;
		m_buttonAvatar.onMouseLeave = OnBtnAvatarLeave;
		m_buttonAvatar.onMouseClick = OnBtnAvatarClick;
		m_buttonBack.onMouseClick = (m) => { App.LoadLevel("main_menu"); };
		m_buttonLeft.onMouseClick = OnBtnLeftClick;
		m_buttonRight.onMouseClick = OnBtnRightClick;

		m_zoneFrogAvatar.cursor = Cursor.Type.HandAnimated;
		m_zoneFrogAvatar.onMouseClick = OnZoneAvatarClick;

		foreach (Sprite paper in m_layerPaperFrog) {
			paper.onMouseEnter = OnPaperEnter;
			paper.onMouseLeave = OnPaperLeave;
			paper.onMouseClick = OnPaperClick;
		}

		// With nothing unlocked, every frog zone is shown but only shows a tooltip. Otherwise only
		// the zones revealed by StartInit are visible, and they become clickable.
		if (m_noAchievements) {
			m_buttonAvatar.Hide();
			m_buttonLeft.Hide();
			m_buttonRight.Hide();

			foreach (ActiveZone zone in m_zoneFrog) {
				zone.Show();
				zone.onMouseEnter = OnZoneFrogEnter;
				zone.onMouseLeave = OnZoneFrogLeave;
			}
		} else {
			foreach (ActiveZone zone in m_zoneFrog) {
				zone.cursor = Cursor.Type.HandAnimated;
				zone.onMouseClick = OnZoneFrogClick;
			}
		}
	}
	/// <summary>
	/// Парсинг анимации достижений.
	/// </summary>
	void AnimationInit ()
	{
		// Every clip in the four clip lists needs an entry here. Otherwise GetAnimationInfo throws
		// KeyNotFoundException on the dictionary lookup.
		m_animFrogLenght = new Dictionary<string, float> {
			{"achiv_pink_love", 4},
			{"achiv_pink_poklon", 2.633334f},
			{"achiv_pink_shok", 1.666667f},
			{"achiv_pink_parawyt", 3.800001f},
			{"achiv_pink_dance", 6.466667f},
			{"achiv_pink_kiss", 4.766668f},

			{"achiv_blue_kiss", 6.12f},
			{"achiv_blue_skrom", 5.559999f},
			{"achiv_blue_poklon", 2.52f},
			{"achiv_blue_love", 6.2f},
			{"achiv_blue_seaman", 3.08f},
			{"achiv_blue_dance", 8.879999f},

			{"achiv_witch_dance", 13.83334f},
			{"achiv_witch_krasotka", 11.63334f},
			{"achiv_witch_affright", 7.133334f},

			{"achiv_yellow_skromnost", 5.56f},
			{"achiv_yellow_poklon", 3.56f},
			{"achiv_yellow_dance", 13.96f},
			{"achiv_yellow_hay", 4.800001f},
			{"achiv_yellow_cry", 9.32f},
			{"achiv_yellow_shok", 11.36f},
		};
		
		//3D
		m_animFrog.Add(GetAnimationInfo(m_animFrogPink));
		// The order of these calls fixes the frog index (pink, blue, witch, yellow), which matches
		// the Frog enum values and the GameState key suffixes.
		m_animFrog.Add(GetAnimationInfo(m_animFrogBlue));
		m_animFrog.Add(GetAnimationInfo(m_animFrogWitch));
		m_animFrog.Add(GetAnimationInfo(m_animFrogYellow));
	}
	List<AnimInfo> GetAnimationInfo (List<AnimationClip> animList)
	{
		List<AnimInfo> animInfoList = new List<AnimInfo>();
		for (int i = 0; i < animList.Count; i++) {
			// For example, clip "achiv_blue_kiss" yields anim "kiss" and time 6.12.
			string[] arrayNameAnim = animList[i].name.Split('_');
			animInfoList.Add(new AnimInfo(arrayNameAnim[arrayNameAnim.Length-1], m_animFrogLenght[animList[i].name]));
		}
		return animInfoList;
	}
	/// <summary>
	/// Инициализация лягушек перед показом экрана.
	/// </summary>
	void StartInit ()
	{
		// The eye, sequence and zone lists are all indexed by the same frog number as the
		// GameState key.
		for (int i = 0; i < m_zoneFrog.Count; i++) {
			string achievementResult = GetFrogState(i);
			if (!string.IsNullOrEmpty(achievementResult)) {
				m_noAchievements = false;

				m_layerEyeClose[i].Hide();

				m_layerEyeOpen[i].Show();
				m_animationFrogElectric[i].ShowAndPlay();
				m_animationFrogDisappear[i].Show();
				m_animationFrogDisappear[i].Rewind(false);// force seek to start

				m_zoneFrog[i].Show();
			}
		}

		if (!m_noAchievements) {
			// The electric sound starts only when at least one frog is unlocked.
			PlaySound("achievement/frog_electric", true);
		}
	}
	string GetFrogState (int frogNumber)
	{
		return GameState.Get(c_frogStatePrefix + frogNumber, string.Empty).ToString();
	}
	/// <summary>
	/// Показать текущее изображение.
	/// </summary>
	void SetCurrentPaper ()
	{
		// The paper's frame is the achievement number itself. For example, with m_avatarAnim [0,
		// 3] and m_paperIndex 1, frame 3 is shown.
		m_layerPaperFrog[m_avatarIndex].frame = m_avatarAnim[m_paperIndex];
	}
	/// <summary>
	/// Валидация состояния кнопок.
	/// </summary>
	void ValidateButtons ()
	{
		// Left is shown only when there is a previous page, and right only when there is a later
		// one. With a single entry, both are hidden.
		if (m_paperIndex > 0) {
			m_buttonLeft.Show();
		} else {
			m_buttonLeft.Hide();
		}

		if (m_paperIndex < m_avatarAnim.Count - 1) {
			m_buttonRight.Show();
		} else {
			m_buttonRight.Hide();
		}
	}
	/// <summary>
	/// Управление кнопками.
	/// </summary>
	void DisableButtons ()
	{
		m_buttonAvatar.ignoreMouse = true;
		m_buttonLeft.ignoreMouse = true;
		m_buttonRight.ignoreMouse = true;
		m_labelPagesIndicator.renderer.enabled = false;
	}
	void EnableButtons ()
	{
		m_buttonAvatar.ignoreMouse = false;
		m_buttonLeft.ignoreMouse = false;
		m_buttonRight.ignoreMouse = false;
		m_labelPagesIndicator.renderer.enabled = true;
	}
	/// <summary>
	/// Показ аватарок.
	/// </summary>
	void HideAvatarPaper (int index)
	{
		// Mouse input is cut before the fade starts, so the fading paper cannot be clicked again.
		m_layerPaperFrog[index].ignoreMouse = true;
		m_layerPaperFrog[index].FadeOutAndHide();
		DisableButtons();
	}
	void ShowAvatarPaper ()
	{
		// The list is rebuilt on every show, and paging restarts at the first unlocked entry.
		m_avatarAnim.Clear();
		m_paperIndex = 0;

		string achievementResult = GetFrogState(m_avatarIndex);
		if (!string.IsNullOrEmpty(achievementResult)) {
			string[] paperNumbers = achievementResult.Split('_');
			foreach (string number in paperNumbers) {
				m_avatarAnim.Add(int.Parse(number));
			}
		}
		
		// The indicator shows the unlocked count over the clip count for the frog. For example,
		// two unlocked of six clips reads "2/6".
		m_labelPagesIndicator.text = m_avatarAnim.Count + "/" + m_animFrog[m_avatarIndex].Count;

		// The frame is set before the fade-in so the paper appears on the right page.
		SetCurrentPaper();
		m_layerPaperFrog[m_avatarIndex].ShowAndFadeIn();

		EnableButtons();
		ValidateButtons();
	}
	/// <summary>
	/// Обработчики событий для UI кнопок.
	/// </summary>
	void OnBtnLeftClick (MouseResponder m)
	{
		// Left is only shown when m_paperIndex > 0, so the decrement stays in range. The right
		// button works the same way at the upper end.
		m_paperIndex--;
		SetCurrentPaper();
		ValidateButtons();
	}
	void OnBtnRightClick (MouseResponder m)
	{
		m_paperIndex++;
		SetCurrentPaper();
		ValidateButtons();
	}

	void OnBtnAvatarEnter (MouseResponder m) {
		m_btnAvatarCaption.SetActive(true);
	}
	void OnBtnAvatarLeave (MouseResponder m) {
		m_btnAvatarCaption.SetActive(false);
	}
	void OnBtnAvatarClick (MouseResponder m) {
		try {
			// The name is frog, "_frog_", then the clip suffix, for example "blue_frog_kiss.gif".
			string fileName = GetAvatarFileName() + ".gif";
			string savePath = GetSavePath() + fileName;

			// An existing file is never overwritten. The dialog only reports where the file
			// already is.
			if (File.Exists(savePath)) {
				MessageDialog.DoShow("message_dialog",
				                     Localization.GetString("avatar_already_saved", "achievements") + " " + CropPath(savePath, 35));
			} else {
				string dataPath = GetDataPath() + fileName;
				// Copies from the game's data folder into the user's Pictures folder.
				File.Copy(dataPath, savePath, true);
				MessageDialog.DoShow("message_dialog",
				                     Localization.GetString("avatar_saved_to", "achievements") + " " + CropPath(savePath, 35));
			}

		} catch (Exception e) {
			// Any I/O failure is only logged, and no dialog appears.
			Debug.Log(e);
		}
	}
	string GetAvatarFileName ()
	{
		// The enum name comes from the index, which relies on the Frog values matching the frog
		// order in the lists.
		string frog = ((Frog)m_avatarIndex).ToString();
		string anim = m_animFrog[m_avatarIndex][m_avatarAnim[m_paperIndex]].anim;

		return frog + "_frog_" + anim;
	}
	string GetDataPath ()
	{
		string path = string.Empty;
		path += Application.dataPath + @"/extra_data/achievement/";

		return path;
	}
	string GetSavePath ()
	{
		string folderSeparator = Path.DirectorySeparatorChar.ToString();

		// Returns the user's Pictures folder with a trailing separator, so the file name can be
		// appended directly.
		return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + folderSeparator;
	}
	/// <summary>
	/// Splits a path into lines for the dialog. Each break falls after the last separator found
	/// before cropStep, and the remainder is processed recursively. For example, with cropStep 35
	/// and separators at 2, 10, 30 and 40 in a 50-character path, the first line ends after
	/// position 30 and the 19-character rest is returned as is. If the first separator is already
	/// at or past cropStep, the break falls there.
	/// </summary>
	string CropPath (string path, int cropStep)
	{
		string folderSeparator = Path.DirectorySeparatorChar.ToString();

		if (path.Length > cropStep) {
			int folderIndex = path.IndexOf(folderSeparator);
			while (folderIndex < cropStep) {
				int index = path.IndexOf(folderSeparator, folderIndex + 1);
				if (index == -1) {
					break;
				}
				if (index < cropStep) {
					folderIndex = index;
				} else {
					break;	
				}
			}
			path = path.Substring(0, folderIndex + 1) + "\n" + CropPath(path.Substring(folderIndex + 1), cropStep);
		}
		return path;
	}
	/// <summary>
	/// Обработчики событий для мыши.
	/// </summary>
	void OnZoneFrogEnter (MouseResponder m)
	{
		// Тултипы
		Sprite cursorSprite = App.cursors[App.currentCursor.Value].GetComponent<Sprite>();
		// The label is parented to the current cursor sprite so that it moves with the cursor.
		GameObject go = new GameObject("message");
		go.transform.parent = cursorSprite.transform;
		m_labelMessage = go.AddComponent<TextMesh>();
		m_labelMessage.font = Resources.Load("gui/font/psicopatologia") as Font;
		
		// For zones left of the screen middle, the text sits to the right of the cursor and is
		// left-aligned. For the others, it sits to the left and is right-aligned.
		if ((m as ActiveZone).transform.localPosition.x < UI.middle.x) {
			m_labelMessage.transform.localPosition = new Vector3(cursorSprite.width, 0F, 1F);
			m_labelMessage.anchor = TextAnchor.UpperLeft;
			m_labelMessage.alignment = TextAlignment.Left;
		} else {
			m_labelMessage.transform.localPosition = new Vector3(-20, 0F, 1F);
			m_labelMessage.anchor = TextAnchor.UpperRight;
			m_labelMessage.alignment = TextAlignment.Right;
		}
		
		m_labelMessage.characterSize = 10F;
		m_labelMessage.lineSpacing = .8f;
		
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		mr.castShadows = true;
		mr.receiveShadows = true;
		mr.material = m_labelMessage.font.material;
		mr.material.color = new Color32(255, 219, 0, 255);
		
		// Every frog zone shows the same localized text.
		m_labelMessage.text = Localization.GetString("blue_frog_locked_2", "achievements");
		m_labelMessage.AlignWords(400);
	}
	void OnZoneFrogLeave (MouseResponder m)
	{
		Destroy(m_labelMessage.gameObject);
	}
	void OnZoneFrogClick (MouseResponder m)
	{
		ActiveZone zone = m as ActiveZone;
		// The clicked zone stays hidden while its frog is displayed, and it is shown again when
		// another frog is chosen.
		zone.Hide();
		
		if (m_avatarIndex == -1) {
			// отображение 1ой лягушки
			m_avatarIndex = m_zoneFrog.IndexOf(zone);
			ShowAvatar(m_avatarIndex, () => {
				m_zoneFrogAvatar.Show();
				ShowAvatarPaper();
			});
		} else {
			// переход на другую лягушку
			m_zoneFrogAvatar.Hide();
			
			// The index is captured because the timer below changes m_avatarIndex before the hide
			// callback runs.
			int lastTargetIndex = m_avatarIndex;
			
			HideAvatarPaper(lastTargetIndex);
			HideAvatar(lastTargetIndex, () => {
				m_zoneFrog[lastTargetIndex].Show();
			});
			
			// Input stays blocked through the 0.5 s delay until the new frog has appeared.
			m_inputBlocker.Show();
			AddTimer(0.5f, (t) => {
				m_avatarIndex = m_zoneFrog.IndexOf(zone);
				ShowAvatar(m_avatarIndex, () => {
					m_inputBlocker.Hide();
					m_zoneFrogAvatar.Show();
					ShowAvatarPaper();
				});
			});
		}
	}
	/// <summary>
	/// Показ / скрытие лягушки.
	/// </summary>
	/// <param name="index">Индекс анимации и префаба.</param>
	void HideAvatar (int index, Action onFinish)
	{
		// This reverses ShowAvatar: the appear sequence plays backwards, then the frog's disappear
		// sequence plays backwards, and only then is onFinish called.
		m_animationFrogAppear.Show();
		m_animationFrogAppear.Rewind(true);
		m_animationFrogAppear.PlayBackwards();
		m_animationFrogAppear.onFinish = (a) => {
			CompositionSequence animDisappear = m_animationFrogDisappear[index];
			animDisappear.Show();
			animDisappear.Rewind(true);
			animDisappear.PlayBackwards();
			animDisappear.onFinish = (b) => {
				if (onFinish != null) {
					onFinish();
				}
			};
		};
		
		// After 1.4 s, the 3D frog and its shadow are deactivated and the avatar sound is stopped.
		// Shadow entries may be null.
		AddTimer(1.4f,(t) => {
			m_animatorFrog[index].gameObject.SetActive(false);
			if (m_animatorFrogShadow[index] != null) {
				m_animatorFrogShadow[index].gameObject.SetActive(false);
			}
			
			if (m_avatarSound != null) {
				m_avatarSound.Stop();
			}
		});
	}
	void ShowAvatar (int index, Action onFinish)
	{
		CompositionSequence animDisappear = m_animationFrogDisappear[index];
		// The disappear sequence plays first. Its end starts the appear sequence, and onFinish
		// runs only once the appear sequence completes.
		PlaySound("achievement/frog_disappear");
		animDisappear.Play();
		animDisappear.onFinish = (a) => {
			animDisappear.Hide();
			
			PlaySound("achievement/frog_appear");
			m_animationFrogAppear.ShowAndPlay();
			m_animationFrogAppear.onFinish = (b) => {
				m_animationFrogAppear.Hide();
				
				if (onFinish != null) {
					onFinish();
				}
			};
			
			// One second into the appear sequence, the frog's 3D animator and shadow are
			// activated.
			AddTimer(1, (t) => {
				m_animatorFrog[index].gameObject.SetActive(true);
				if (m_animatorFrogShadow[index] != null) {
					m_animatorFrogShadow[index].gameObject.SetActive(true);
				}
			});
		};
	}
	
	/// <summary>
	/// Обработчики событий для бумаги.
	/// </summary>
	void OnPaperEnter (MouseResponder m)
	{
		(m as Sprite).renderer.material.SetFloat("_Shininess", .25f);
	}
	void OnPaperLeave (MouseResponder m)
	{
		(m as Sprite).renderer.material.SetFloat("_Shininess", 0f);
	}
	void OnPaperClick (MouseResponder m)
	{
		ShowAvatarAnim();
	}
	void OnZoneAvatarClick (MouseResponder m)
	{
		ShowAvatarAnim();
	}
	
	/// <summary>
	/// Проиграть анимацию аватара
	/// </summary>
	void ShowAvatarAnim ()
	{
		
		// The index is captured so the callback restores the paper of the frog that started the
		// animation.
		int index = m_avatarIndex;
		
		m_zoneFrogAvatar.Hide();
		m_layerPaperFrog[index].ignoreMouse = true;
		
		bool btnLeftWasEnable = false;
		bool btnRightWasEnable = false;
		// The code records which navigation buttons were clickable, so that only those are
		// re-enabled afterwards.
		if (!m_buttonLeft.ignoreMouse) {
			btnLeftWasEnable = true;
			m_buttonLeft.ignoreMouse = true;
			
		}
		if (!m_buttonRight.ignoreMouse) {
			btnRightWasEnable = true;
			m_buttonRight.ignoreMouse = true;
		}
		
		PlayAvatarAnim(() => {
			// Controls are restored only if the paper is still visible, that is, if the frog was
			// not switched during the animation.
			if (m_layerPaperFrog[index].visible) {
				m_zoneFrogAvatar.Show();
				m_layerPaperFrog[index].ignoreMouse = false;
				
				if (btnLeftWasEnable) {
					m_buttonLeft.ignoreMouse = false;
				}
				if (btnRightWasEnable) {
					m_buttonRight.ignoreMouse = false;
				}
			}
		});
	}
	/// <summary>
	/// Проигрывания аннимации аватара на сцене
	/// </summary>
	void PlayAvatarAnim (Action onFinish)
	{
		UnityEngine.Animator avatarAnimator = m_animatorFrog[m_avatarIndex];
		// Picks the clip entry for the achievement number on the current page.
		AnimInfo animName = m_animFrog[m_avatarIndex][m_avatarAnim[m_paperIndex]];

		// The sound path reuses the avatar file name, for example "achievement/blue_frog_kiss".
		m_avatarSound = PlaySound("achievement/"+GetAvatarFileName());

		// The shadow animator gets no callback. PlayFrogAnimation skips it when it is null.
		PlayFrogAnimation(m_animatorFrogShadow[m_avatarIndex], animName.anim, animName.time);
		PlayFrogAnimation(avatarAnimator, animName.anim, animName.time, onFinish);
	}
	void PlayFrogAnimation (UnityEngine.Animator animator, string anim, float time, Action onFinish = null) 
	{
		if (animator != null) {
			// The bool parameter named after the clip is held true for 0.1 s, which works as a
			// one-shot trigger.
			animator.SetBool(anim, true);
			AddTimer(0.1f, (t) => {
				if (animator != null) {
					animator.SetBool(anim, false);
				}
			});
		
			if (onFinish != null) {
				// onFinish fires after the clip's duration from the table. It never fires when the
				// animator is null.
				AddTimer(time, (finish) => {
					onFinish();
				});
			}
		}
	}
	#endregion

	#region Hints

	/// <summary>
	/// Подсказки при первом посещении экрана.
	/// </summary>
	void HintInit ()
	{
		// Hints run only on a visit with at least one unlocked frog, and only until the done flag
		// is saved.
		if (!m_noAchievements && !GameState.Has("achievement_hint_done")) {
			ShowHint(1);
			// Input is limited to the back button and the first frog zone until that zone is
			// clicked.
			App.SetTargetResponders(new List<MouseResponder> { m_buttonBack, m_zoneFrog[0] });
			// This is added alongside OnZoneFrogClick, so the normal click behaviour still runs.
			m_zoneFrog[0].onMouseClick += DoneHint1;
		}
	}
	void DoneHint1 (MouseResponder m)
	{
		m_zoneFrog[0].onMouseClick -= DoneHint1;
		m_zoneFrogAvatar.onMouseClick += DoneHint2;
		m_layerPaperFrog[0].onMouseClick += DoneHint2;

		App.SetTargetResponders(new List<MouseResponder> { m_buttonBack, m_zoneFrogAvatar, m_layerPaperFrog[0] });

		if (m_hintContainer != null) {
			m_hintContainer.FadeOut();
		}
		// The second hint waits 3.5 s, which leaves time for the frog to appear.
		AddTimer(3.5f, (t) => {
			ShowHint(2);
		});
	}
	void DoneHint2 (MouseResponder m)
	{
		m_zoneFrogAvatar.onMouseClick -= DoneHint2;
		m_layerPaperFrog[0].onMouseClick -= DoneHint2;

		// Saving this flag makes HintInit skip the hints on later visits.
		GameState.Set("achievement_hint_done", true);
		App.SetTargetResponders(null);

		if (m_hintContainer != null) {
			m_hintContainer.FadeOut();
			// The hint is destroyed 0.25 s later so the fade-out can play first.
			AddTimer(0.25f, (t) => {
				Destroy(m_hintContainer.gameObject);
				m_hintContainer = null;
			});
		}
	}
	/// <summary>
	/// Загрузка и показ префаба подсказки.
	/// </summary>
	void ShowHint (int number)
	{
		// Only one hint exists at a time, so the previous one is destroyed first.
		if (m_hintContainer != null) {
			Destroy(m_hintContainer.gameObject);
			m_hintContainer = null;
		}

		string prefabPath = "achievement/hint/hint_" + number;
		UnityEngine.Object prefab = Resources.Load(prefabPath);
		if (prefab != null) {
			GameObject hint = (GameObject)Instantiate(prefab);
			hint.transform.parent = transform;
			hint.transform.localPosition = Vector3.zero;
			hint.transform.localEulerAngles = Vector3.zero;
			hint.transform.localScale = Vector3.one;

			foreach (TextMesh label in hint.GetComponentsInChildren<TextMesh>()) {
				// Each label's material is reset to its font's material and then coloured black.
				label.renderer.sharedMaterial = label.font.material;
				label.renderer.material.color = Color.black;
			}
			foreach (LocalizedText text in hint.GetComponentsInChildren<LocalizedText>()) {
				text.Build();
				text.Autoalign();
			}

			m_hintContainer = hint.GetComponent<GameContainer>();
			m_hintContainer.FadeIn();
		} else {
			Debug.Log("Cannot load prefab " + prefabPath);
		}
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Скрытие списков объектов.
	/// </summary>
	void HideObjects (List<ActiveZone> obj)
	{
		foreach (ActiveZone zone in obj) {
			zone.Hide();
		}
	}
	void HideObjects (List<Sprite> obj)
	{
		foreach (Sprite sprite in obj) {
			sprite.Hide();
		}
	}
	void HideObjects (List<CompositionSequence> obj)
	{
		foreach (CompositionSequence sequence in obj) {
			sequence.StopAndHide();
		}
	}
	void HideObjects (List<UnityEngine.Animator> obj)
	{
		foreach (UnityEngine.Animator animator in obj) {
			// Shadow animator entries can be null, so they are skipped.
			if (animator != null) {
				animator.gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#region Static
	/// <summary>
	/// Что-бы поставить какую нибудь анимацию на переход,
	/// когда выполняется сцена по получению достижения лучше будет сделать в статичном методе.
	/// </summary>
	/// <param name="scene">Сцена с которой был вызван новый экран.</param>
	/// <param name="frog">Лягушка.</param>
	/// <param name="number">Номер достижения.</param>
	/// <param name="onFinish">Action после полной загрузки экрана (а лучше свою сцену).</param>
	public static void TakeAchievement (Scene scene, Frog frog, int number, Action onFinish = null)
	{
		// An achievement that is already saved returns false, so no screen is shown and onFinish
		// is not called.
		if(SetAchievementState(frog, number)) {
			// The frog is stored as a float under "take_achievement".
			GameState.Set("take_achievement", (float)frog);
			scene.ShowAchievement(GetTextureName(frog, number), delegate {
				NotificationCenter.Post("JournalAddPage", "achievement_screen");
				if (onFinish != null) {
					onFinish();
				}
			});
		}
	}
	/// <summary>
	/// Сохранения достижения в GameState.
	/// </summary>
	/// <returns><c>true</c>, if achievement state was set, <c>false</c> otherwise.</returns>
	static bool SetAchievementState (Frog frog, int number)
	{
		// For example, stored "0_3" with number 5 becomes "0_3_5", while number 3 returns false.
		// An empty store becomes "5".
		List<int> achievementResult = new List<int>();
		string achievementResultString = GameState.Get(c_frogStatePrefix+(int)frog, string.Empty).ToString();
		if (!string.IsNullOrEmpty(achievementResultString)) {
			string[] achievement = achievementResultString.Split('_');
			foreach (string anim in achievement) {
				achievementResult.Add(int.Parse(anim));
			}
		}

		if (!achievementResult.Contains(number)) {
			if (achievementResultString.Length > 0) {
				achievementResultString += "_" + number;
			} else {
				achievementResultString = string.Empty+number;
			}
			GameState.Set(c_frogStatePrefix + (int)frog, achievementResultString);

			return true;
		}
		return false;
	}
	/// <summary>
	/// Возвращает строку с названием, которое нужно передать в ShowAchievement().
	/// </summary>
	/// <returns>Название текстуры в следующем формате "frog_{0}_{1}".</returns>
	static string GetTextureName (Frog frog, int number)
	{
		// For example, Frog.blue with number 2 gives "frog_blue_2".
		return "frog_" + frog.ToString() + "_" + number;
	}
	#endregion
}
