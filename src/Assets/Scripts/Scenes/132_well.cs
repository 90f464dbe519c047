using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

/// <summary>
/// 132 well
/// </summary>
public class Scene_132_zoom_well : ZoomSceneBig
{
	#region Inspector variables

	[SerializeField] private ActiveZone m_zoneApplyKettlebell;
	[SerializeField] private ActiveZone m_zoneClickFrog;
	[SerializeField] private ActiveZone m_zoneTakeCauldronWater;
	[SerializeField] private ActiveZone m_zoneTakeOrangeFruit;

	[SerializeField] private Sprite m_layerCauldronWater;
	[SerializeField] private Sprite m_layerLeverFirst;
	[SerializeField] private Sprite m_layerLeverSecond;
	[SerializeField] private Sprite m_layerOrangeFruit;

	[SerializeField] private CompositionSequence m_animationApplyKettlebell;
	[SerializeField] private CompositionSequence m_animationLeverEmpty;
	[SerializeField] private CompositionSequence m_animationLeverPush;
	[SerializeField] private CompositionSequence m_animationLeverWeightFrog;

	[SerializeField] private List<CompositionSequence> m_animRandom;

	[SerializeField] private UnityEngine.Animator m_animatorFrog;
	[SerializeField] private UnityEngine.Animator m_animatorFrogShadow;

	#endregion
	/// <summary> Таймер появления лягушки по таймеру. </summary>
	private Timer m_frogTimer;
	/// <summary> Нажали рычаг. </summary>
	private bool m_isLeverPush;
	 
	#region MonoBehaviour
	
	/// <summary> Роутер этой сцены. </summary>
	public override void Awake ()
	{
		base.Awake();
		
		#region Действия по клику

		// > Тыкнуть гирей в подпись ничего нет
		ShowTipOnClick(m_zoneApplyKettlebell, "132_no_kettlebell");
		
		// Применить гирю на рычаг
		m_zoneApplyKettlebell.onMouseClick += OnApplyKettlebellClick;

		// Тыкает на лягушку в колодце
		m_zoneClickFrog.cursor = Cursor.Type.HandAnimated;
		m_zoneClickFrog.onMouseClick = OnFrogClick;
		

		#endregion

		#region setup

		// Зона чтобы взять котелок, хотя он появится позже
		m_zoneTakeCauldronWater.Hide();

		// Анимация с гирей, что ставят на рычаг
		m_animationApplyKettlebell.StopAndHide();

		// Анимация с пустым рычагом после того как забрали котелок
		m_animationLeverEmpty.StopAndHide();

		// Анимация когда на рычаг нажимают рукой
		m_animationLeverPush.Stop();

		// Анимация на рычаге уже с гирей и лягушкой
		m_animationLeverWeightFrog.StopAndHide();

		// Рестарт анимаций по таймеру
		PlayRandomAnimations(m_animRandom);

		#endregion
	}

	/// <summary> Вызывается до начала превого кадра. Здесь можно инициализировать начальные значения. </summary>
	public override void Start()
	{
		base.Start();

		// Проверка где и как сидит лягушка
		ValidateFrogVisible();

		// Подходит гиря, двигается рычаг и лягушачий колодец пуляет лягушку наверх
		AddApplyToolTask("134_kettlebell",  m_zoneApplyKettlebell, (task) =>
		{
			m_zoneApplyKettlebell.Hide();
			m_zoneClickFrog.Hide();
			m_animationLeverPush.StopAndHide();
			
			if (!task.complete)
			{
				GameState.Set("132_kettlebell_applied", true);
				
				PlaySound("132/132_apply_kettlebell").onFinish = (a) => { PlaySound("132/132_well_frog_up", true); };

				m_animationApplyKettlebell.ShowAndPlay();
				m_animationApplyKettlebell.onFinish = (a) =>
				{
					m_animationApplyKettlebell.Hide();

					// Показать анимацию с гирей и лягушкой на рычаге
					m_animationLeverWeightFrog.Show();

					// Остановить все анимации лягушки
					StopSound("132/132_well_frog_idle");
					StopSound("132/132_well_frog_exp");

					AddTimer(0.38f, (t) =>
					{
						m_animatorFrog.SetFloat("idles", 1);
						m_animatorFrogShadow.SetFloat("idles", 1);
					});

					PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "weight", 0.76f, () =>
					{
						// Поменять лягушку и тень лягшки местя на слой Рычага без гири
						m_animatorFrog.transform.parent = m_layerLeverSecond.transform;
						m_animatorFrogShadow.transform.parent = m_layerLeverSecond.transform;
						RotateObject(m_animatorFrogShadow, m_animationLeverWeightFrog.duration);

						m_animationLeverWeightFrog.Play();
						m_animationLeverWeightFrog.onFinish = (b) =>
						{
							// убрали лягушку с рычага вернули на свой слой
							m_animatorFrog.transform.parent = transform;
							m_animatorFrogShadow.transform.parent = transform;

							// показать зону чтобы забрать котелок
							m_zoneTakeCauldronWater.Show();

							// Говорим что не стоит хыхать еще раз
							ShowTip("132_after_apply_kettlebell");
						};
					});
				};
			}
			else
			{
				m_animationLeverWeightFrog.Show();
				if (!GameState.Has("132_take_cauldron_water"))
				{
					PlaySound("132/132_well_frog_up", true);
				}
				m_animatorFrog.SetFloat("idles", 1);
				m_animatorFrogShadow.SetFloat("idles", 1);
				m_animatorFrog.transform.parent = m_layerLeverSecond.transform;
				m_animatorFrogShadow.transform.parent = m_layerLeverSecond.transform;
				
				// ставим анимацию в конец и перематываем
				m_animationLeverWeightFrog.Rewind(true);

				// вернули лягушку обратно
				m_animatorFrog.transform.parent = transform;
				m_animatorFrogShadow.transform.parent = transform;
				RotateObject(m_animatorFrogShadow, 0);

				// показать зону чтобы забрать котелок
				m_zoneTakeCauldronWater.Show();
			}
		}, Cursor.Type.Apply);

		// Забрать котелок
		AddFindToolTask("132_cauldron_water", m_layerCauldronWater.gameObject, m_zoneTakeCauldronWater, (task) =>
		{
			if (!task.complete)
			{
				// нашли котелок с водой
				GameState.Set("132_take_cauldron_water", true);
			}
			else
			{
				// вместо лягшки пустые рычаг
				Destroy(m_animatorFrog.gameObject);
				Destroy(m_animatorFrogShadow.gameObject);
				m_animationLeverWeightFrog.Hide();
				m_animationLeverEmpty.Show();

				// ставим анимацию в конец и перематываем
				m_animationLeverEmpty.Rewind(true);
			}
		});

		// Забрать апельсин
		AddFindToolTask("132_orange_fruit", m_layerOrangeFruit.gameObject, m_zoneTakeOrangeFruit, (task) =>
		{
			if (!task.complete)
			{
				GameState.Set("132_take_orange_fruit", true);
				DisableIfNeeded();
			}
		});

		// Проверка можем ли сейчас выйти со сцены
		DisableIfNeeded();
	}
	#endregion
	/// <summary> Когда инструмент найден и он закрылся. Перенесли в отдельный метод потому что нельзя узнать какой инструмент найден. Включил анимацию лягушки и убрал эту лягушку. </summary>
	protected override void OnToolFoundFinish(Tool tool)
	{
		// тут запускаем анимацию лягушки которая прыгает в колодец и анимацию рычага уже без лягушки, а так же убрать лягушку

		base.OnToolFoundFinish(tool);
		if (tool.name == "132_cauldron_water")
		{
			// если сцены нет то не обрабатываем
			if (this == null)
			{
				return;
			}
			
			// повернуть в сторону колодца
			RotateObject(m_animatorFrog, 1);
			float time = 2.52f;
			
			// остановить звук вверх / вниз
			StopSound("132/132_well_frog_up");

			// играет анимацию в колодец и удалить лягушку
			PlaySound("132/132_well_frog_exit", false);
			PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exit",time, () =>
			{
				Destroy(m_animatorFrog.gameObject);
				Destroy(m_animatorFrogShadow.gameObject);
				
				// если ранее не забирали имитированный апельсин то даем и за это ачивку
				if (!GameState.Has("132_take_orange_fruit"))
				{
					AchievementScreen.TakeAchievement(this, AchievementScreen.Frog.yellow, 0);
				}
			});
			
			m_animationLeverWeightFrog.Hide();
			m_animationLeverEmpty.ShowAndPlay();

			DisableIfNeeded(time);
		}
	}

	/// <summary> Проверка, можем ли мы покинуть сцену. </summary>
	private void DisableIfNeeded(float time = 0)
	{
		if (GameState.Has("132_take_cauldron_water") &&
		    GameState.Has("132_take_orange_fruit") &&
		    this != null)
		{
			if (time > 0)
			{
				DisableAt(time);
			}
			else
			{
				Disable();
			}
		}
	}

	/// <summary> Подходит предмет Гиря, чтобы использовать ее на рычаг колодца. </summary>
	private void OnApplyKettlebellClick(MouseResponder m)
	{
		if (GenericPanel<InventoryPanel>.instance.activeTool == null)
		{
			m_isLeverPush = true;

			PlaySound("132/132_lever_push");
			
			m_animationLeverPush.Play();
			m_animationLeverPush.onFinish = (a) => { m_isLeverPush = false; };
		}
	}

	/// <summary> Тыкают на лягушку в колодце. </summary>
	private void OnFrogClick(MouseResponder m)
	{
		// скрываем зону чтобы пользователь снова не жал на лягушку
		m_zoneClickFrog.Hide();

		// скрываем возможность жать кнопки но сохраняем возможность принимать предметы
		m_inputBlocker.Show();

		// Делаем суммируем время до исчезновения лягушки
		float totalTimeAddAnimFrog = 5.6f;

		// Добавляем таймер на появление лягушки
		if (m_frogTimer != null)
		{
			m_frogTimer.timeToFire += totalTimeAddAnimFrog;
		}

		// если рычаг был нажат обрываем проигрывание звука и анимации
		if (m_isLeverPush)
		{
			StopSound("132/132_lever_push");
			m_animationLeverPush.Stop();
			m_animationLeverPush.Rewind(false);
		}

		// Останавливаем таймерные анимации лягушки
		StopSound("132/132_well_frog_idle");
		StopSound("132/132_well_frog_exp");

		// Проигрываем звук нажатия на рычаг
		PlaySound("132/132_lever_push_frog", false);

		// Проигрываем анимацию лягушки выпрыга из колодца
		PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "up", totalTimeAddAnimFrog, () =>
		{
			// Запускаем аниацию лягушки на колодце
			PlaySound("132/132_well_frog_idle", true);
			m_zoneClickFrog.Show();

			// возвращаем способность жать на кнопки
			m_inputBlocker.Hide();
		});
		
		// Делеем задержку в 29 кадров т.к. анимация на рычаге должна стартовать с 30 кадра
		AddTimer(0.96f, (t) =>
		{
			// ставим лягушку и анимацию лягушки на слой анимированного рычага чтобы быть над ним
			m_animatorFrog.transform.parent = m_layerLeverFirst.transform;

			// Анимируем рычаг с лягушкой, но без гири
			m_animationLeverPush.Play();
			m_animationLeverPush.onFinish = (a) =>
			{
				// возвращаем лягушку в фон на слой с сценой
				m_animatorFrog.transform.parent = transform;
				ShowTip("132_frog_weight");
			};
		});
	}

	private void ValidateFrogVisible()
	{
		// если идет второй сегмент квеста и видна лягушка на сцену, то запускаем таймер на ее использование
		if (GameState.Has("134_wooden_wheel_down"))
		{
			PlayRandomAnimFrog();
		}
		else
		{
			Destroy(m_animatorFrog.gameObject);
			Destroy(m_animatorFrogShadow.gameObject);
			m_zoneClickFrog.Hide();
		}
	}

	private void PlayRandomAnimFrog()
	{
		// Проиграть звук лягушки в колодце
		if (!GameState.Has("132_kettlebell_applied"))
		{
			PlaySound("132/132_well_frog_idle",true);

			// Запустить таймер на показ случайной лягушки
			m_frogTimer = AddTimer(Randomizer.Int(7, 15), (t) =>
			{
				m_frogTimer = null;
				if (!GameState.Has("132_kettlebell_applied"))
				{
					StopSound("132/132_well_frog_idle");
					PlaySound("132/132_well_frog_exp",false);
					PlayFrogAnimation(m_animatorFrog, m_animatorFrogShadow, "exp",3.44f, () => PlayRandomAnimFrog());
				}
			});
		}
	}

	private void RotateObject(UnityEngine.Animator anim, float time)
	{
		anim.transform.GetActionManager().RunAction(Actions.RotateTo.Create(time, 0));
	}
}
