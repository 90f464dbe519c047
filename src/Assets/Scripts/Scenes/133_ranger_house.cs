using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 133 ranger's house. Дом ранжера внутри.
/// </summary>
public class Scene_133_ranger_house_r : QuestScene
{
	[SerializeField] private ActiveZone m_zoneTakeFruitPicker;
	[SerializeField] private ActiveZone m_zoneZoomHearth;
	[SerializeField] private ActiveZone m_zoneZoomPictureOfBoat;
	[SerializeField] private ActiveZone m_zoneZoomPortraitRanger;
	[SerializeField] private ActiveZone m_zoneZoomTable;

	[SerializeField] private Sprite m_layerBottle;
	[SerializeField] private Sprite m_layerBottleLiquid;
	[SerializeField] private Sprite m_layerBottleNipple;
	[SerializeField] private Sprite m_layerCasketClose;
	[SerializeField] private GameContainer m_layerCasketOpen;
	[SerializeField] private Sprite m_layerCauldronWater;
	[SerializeField] private Sprite m_layerCircle;
	[SerializeField] private Sprite m_layerKey;
	[SerializeField] private Sprite m_layerNippleForBottle;
	[SerializeField] private Sprite m_layerPaper;
	[SerializeField] private Sprite m_layerPlant;
	[SerializeField] private Sprite m_layerWoodDisk;

	[SerializeField] private CompositionSequence m_animationBoiling;
	[SerializeField] private CompositionSequence m_animationCauldronHot;
	[SerializeField] private CompositionSequence m_animationFire;
	[SerializeField] private CompositionSequence m_animationFruitPicker;
	[SerializeField] private CompositionSequence m_animationResolve;

	[SerializeField] private List<CompositionSequence> m_animRandom;

	/// <inheritdoc />
	public override void Awake()
	{
		base.Awake();

		// вернуться назад
		m_returnLocationID = "132_lake_r";
		CreateLevelLink("portal_back", "132_lake_r", Cursor.Type.MoveDown);

		// зум объекты
		CreateZoomLink(m_zoneZoomHearth, "133_zoom_hearth");
		CreateZoomLink(m_zoneZoomPictureOfBoat, "133_zoom_picture_of_boat");
		CreateZoomLink(m_zoneZoomPortraitRanger, "133_zoom_portrait_ranger");
		CreateZoomLink(m_zoneZoomTable, "133_zoom_table");


		// setup
		m_layerBottle.Hide();
		m_layerBottleLiquid.Hide();
		m_layerBottleNipple.Hide();
		m_layerCasketOpen.Hide();
		m_layerCauldronWater.Hide();
		m_layerNippleForBottle.Hide();
		m_layerWoodDisk.Hide();
		m_animationBoiling.StopAndHide();
		m_animationCauldronHot.StopAndHide();
		m_animationFire.StopAndHide();
		m_animationFruitPicker.Stop();
		m_animationResolve.StopAndHide();
		PlayRandomAnimations(m_animRandom);
	}

	/// <inheritdoc />
	public override void Start()
	{
		base.Start();

		// чекаем какие объекты нужно скрыть
		ValidateLayers();

		// забрать зубчатый инструментик
		AddTriggerTask(m_zoneTakeFruitPicker, (task) =>
		{
			m_zoneTakeFruitPicker.Hide();
			if (!task.complete)
			{
				PlaySound("133/133_fruit_picker");
				m_animationFruitPicker.Play();
				AddTimer(0.567f, (t) =>
				{
					m_animationFruitPicker.StopAndHide();
					ToolFoundScreen.Show(Tools.Add("133_fruit_picker"), (tfs) =>
					{
						InventoryPanel.Reload(true);
					});
				});
			}
			else
			{
				m_animationFruitPicker.StopAndHide();
				if (!Tools.Have("133_fruit_picker"))
				{
					ToolFoundScreen.Show(Tools.Add("133_fruit_picker"), (tfs) =>
					{
						InventoryPanel.Reload(true);
					});
				}
			}
		}, Cursor.Type.HandAnimated);
	}

	/// <inheritdoc />
	public override void OnZoomClose(ZoomScene zoom)
	{
		base.OnZoomClose(zoom);
		ValidateLayers();
	}

	/// <summary> Чекаем какие объекты нужно скрыть. </summary>
	private void ValidateLayers()
	{
		// Если забрали на зуме бумагу скрыть
		if (GameState.Has("133_take_paper"))
		{
			m_layerPaper.Hide();
		}

		// если забрали ключ скрыть
		if (GameState.Has("133_take_key"))
		{
			m_layerKey.Hide();
		}

		// если применили секатор на зуме скрыть
		if (GameState.Has("133_secateurs_applied"))
		{
			m_layerPlant.Hide();
		}

		// если забрали круг на зуме
		if (GameState.Has("133_take_circle"))
		{
			m_layerCircle.Hide();
		}

		// если применили обточенные круги
		if (GameState.Has("133_wood_disk_applied"))
		{
			m_layerWoodDisk.Show();
		}

		// если применена фигурка показать шкатулку на слое и соска
		if (GameState.Has("133_precious_figurine_applied"))
		{
			m_layerWoodDisk.Hide(); // скрыть круг
			m_layerCasketClose.Hide(); // скрыть шаблон шкатулки
			m_layerCasketOpen.Show(); // показать открытую шкатулку
			m_layerNippleForBottle.Show(); // показать соску
		}

		// если забрали соску
		if (GameState.Has("133_take_nipple_for_bottle"))
		{
			m_layerNippleForBottle.Hide();
		}

		// применили котел с водой
		if (GameState.Has("133_cauldron_water_applied"))
		{
			m_layerCauldronWater.Show();
		}

		// если применили оранжевые фрукты в котел то анимация огня постоянно и вторичный объект готовки
		if (GameState.Has("133_flammable_fruit_applied"))
		{
			m_animationFire.ShowAndPlay();
			PlaySound("133/133_fire_idle",true);
		}

		// готовят котел
		if (GameState.Has("133_after_prepare_cauldron"))
		{
			m_animationBoiling.ShowAndPlay();
			m_animationCauldronHot.ShowAndPlay();
		}

		// компот готов
		if (GameState.Has("133_after_fruit_done"))
		{
			m_animationBoiling.StopAndHide();
			m_animationResolve.ShowAndPlay();
		}

		// бутылочка применяется
		if (GameState.Has("133_bottle_applied"))
		{
			m_layerBottle.Show();
		}

		// если применили ковшик
		if (GameState.Has("133_ladle_applied"))
		{
			m_layerBottleLiquid.Show();
		}

		// если применили соску
		if (GameState.Has("133_nipple_for_bottle_applied"))
		{
			m_layerBottleNipple.Show();
		}

		// бутылочка с компотом
		if (GameState.Has("133_take_bottle_compote"))
		{
			m_layerBottle.Hide();
			m_layerBottleLiquid.Hide();
			m_layerBottleNipple.Hide();
		}
	}
}
