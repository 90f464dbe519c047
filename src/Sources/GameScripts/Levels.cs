/// <summary>
/// Maps short scene names to Unity scene asset paths, holding every entry in one dictionary that is
/// built on first request. List is the only public entry point. It calls Create while the cached
/// field is still null, then returns that same dictionary on every call, so all callers share one
/// instance. Create fills a local dictionary with fixed name and path pairs and stores it in the
/// field only after the last Add has succeeded, so the field never holds a half-filled table. The
/// path is stored per name rather than built from it, so it must be read from the table.
/// </summary>
public static class Levels {

	/// <summary>
	/// Null until the first List call gets through Create; after that it holds the single shared
	/// table. List returns this reference itself, so an Add or Remove by any caller changes the
	/// table that every later caller sees. Nothing rebuilds it from Create once it is set.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, string> s_levelsList = null;

	/// <summary>
	/// Builds the whole table from scratch and replaces the field, so it is reached only through
	/// List while the field is null. Dictionary.Add throws ArgumentException when a key is already
	/// present. A repeated key anywhere below therefore stops Create before the field is assigned:
	/// the field stays null, and each later List call runs Create again and throws again.
	/// </summary>
	private static void Create ()
	{
		// Filled as a local so that a throw from any Add leaves s_levelsList untouched. No
		// comparer is passed, so keys use the default string comparison, which is ordinal and
		// case-sensitive: "00_Intro" would not find "00_intro".
		System.Collections.Generic.Dictionary<string, string> list = new System.Collections.Generic.Dictionary<string, string>();
		
		
		
		// Both test keys point into the 999_test folder. A path therefore cannot be assembled from
		// a key's name; it has to be looked up.
		list.Add("999_test", "Assets/scenes/999_test/999_test.unity");
		list.Add("998_test", "Assets/scenes/999_test/998_test.unity");
		
		// Scene_00_intro passes the literal "01_prison_wh" to App.LoadLevel when its movie ends.
		// Renaming a key here means updating every such literal as well, because the table holds
		// no alias for an old name.
		list.Add("00_intro", "Assets/scenes/00_intro/00_intro.unity");
		// A numbered group usually starts with a main scene whose folder shares its key, followed
		// by "_zoom_" keys whose files sit in that same folder. For example, "01_zoom_dog" gives
		// Assets/scenes/01_prison_wh/01_zoom_dog.unity.
		list.Add("01_prison_wh", "Assets/scenes/01_prison_wh/01_prison_wh.unity");
		list.Add("01_zoom_floor", "Assets/scenes/01_prison_wh/01_zoom_floor.unity");
		list.Add("01_zoom_dog", "Assets/scenes/01_prison_wh/01_zoom_dog.unity");
		list.Add("01_zoom_handbrake", "Assets/scenes/01_prison_wh/01_zoom_handbrake.unity");
		
		// Keys containing "_mg_" usually get a folder of their own, named after the key, rather
		// than using the preceding group's folder.
		list.Add("01_mg_snake_puzzle_wh", "Assets/scenes/01_mg_snake_puzzle_wh/01_mg_snake_puzzle_wh.unity");
		
		list.Add("02_skeleton_wh", "Assets/scenes/02_skeleton_wh/02_skeleton_wh.unity");
		list.Add("02_zoom_poster", "Assets/scenes/02_skeleton_wh/02_zoom_poster.unity");
		list.Add("02_zoom_reticule", "Assets/scenes/02_skeleton_wh/02_zoom_reticule.unity");
		
		list.Add("03_statue_wh", "Assets/scenes/03_statue_wh/03_statue_wh.unity");
		list.Add("03_zoom_frog", "Assets/scenes/03_statue_wh/03_zoom_frog.unity");
		
		list.Add("03_mg_teeth_statue_wh", "Assets/scenes/03_mg_teeth_statue_wh/03_mg_teeth_statue_wh.unity");
		
		list.Add("04_first_floor_wh", "Assets/scenes/04_first_floor_wh/04_first_floor_wh.unity");
		list.Add("04_zoom_floor", "Assets/scenes/04_first_floor_wh/04_zoom_floor.unity");
		
		list.Add("04_mg_spiderweb_wh", "Assets/scenes/04_mg_spiderweb_wh/04_mg_spiderweb_wh.unity");
		
		list.Add("05_aquarium_wh", "Assets/scenes/05_aquarium_wh/05_aquarium_wh.unity");
		list.Add("05_zoom_frog", "Assets/scenes/05_aquarium_wh/05_zoom_frog.unity");
		
		list.Add("06_book_wh", "Assets/scenes/06_book_wh/06_book_wh.unity");
		
		// These three keys share the folder 06_mg_magic_print_wh, whose name matches none of them
		// exactly; only the file name differs per key.
		list.Add("06_mg_magic_print_blue_wh", "Assets/scenes/06_mg_magic_print_wh/06_mg_magic_print_blue_wh.unity");
		list.Add("06_mg_magic_print_green_wh", "Assets/scenes/06_mg_magic_print_wh/06_mg_magic_print_green_wh.unity");
		list.Add("06_mg_magic_print_pink_wh", "Assets/scenes/06_mg_magic_print_wh/06_mg_magic_print_pink_wh.unity");
		
		list.Add("07_mirror_wh", "Assets/scenes/07_mirror_wh/07_mirror_wh.unity");
		list.Add("07_zoom_mirror_castle", "Assets/scenes/07_mirror_wh/07_zoom_mirror_castle.unity");
		list.Add("07_zoom_mirror_eye", "Assets/scenes/07_mirror_wh/07_zoom_mirror_eye.unity");
		list.Add("07_zoom_mirror_swamp", "Assets/scenes/07_mirror_wh/07_zoom_mirror_swamp.unity");
		list.Add("07_zoom_mirror_witch", "Assets/scenes/07_mirror_wh/07_zoom_mirror_witch.unity");
		
		// Some groups also list an "_intro" key ahead of the main scene. Its file sits in the main
		// scene's folder, here 08_castle_sb, not in a folder of its own.
		list.Add("08_castle_intro", "Assets/scenes/08_castle_sb/08_castle_intro.unity");
		list.Add("08_castle_sb", "Assets/scenes/08_castle_sb/08_castle_sb.unity");
		list.Add("08_zoom_flowers", "Assets/scenes/08_castle_sb/08_zoom_flowers.unity");
		list.Add("08_zoom_nest", "Assets/scenes/08_castle_sb/08_zoom_nest.unity");
		list.Add("08_zoom_mushrooms", "Assets/scenes/08_castle_sb/08_zoom_mushrooms.unity");
		list.Add("08_zoom_thorns", "Assets/scenes/08_castle_sb/08_zoom_thorns.unity");
		list.Add("08_zoom_grate_gates", "Assets/scenes/08_castle_sb/08_zoom_grate_gates.unity");
		list.Add("08_zoom_catapult", "Assets/scenes/08_castle_sb/08_zoom_catapult.unity");
		
		list.Add("08_mg_medicine_door_sb", "Assets/scenes/08_mg_medicine_door_sb/08_mg_medicine_door_sb.unity");
		
		list.Add("09_tent_healer_sb", "Assets/scenes/09_tent_healer_sb/09_tent_healer_sb.unity");
		list.Add("09_zoom_lizard", "Assets/scenes/09_tent_healer_sb/09_zoom_lizard.unity");
		list.Add("09_zoom_umbrella", "Assets/scenes/09_tent_healer_sb/09_zoom_umbrella.unity");
		list.Add("09_zoom_flowerpot", "Assets/scenes/09_tent_healer_sb/09_zoom_flowerpot.unity");
		list.Add("09_zoom_bottle", "Assets/scenes/09_tent_healer_sb/09_zoom_bottle.unity");
		
		list.Add("09_mg_chips_in_circle_sb", "Assets/scenes/09_mg_chips_in_circle_sb/09_mg_chips_in_circle_sb.unity");
		
		list.Add("10_healer_table_sb", "Assets/scenes/10_healer_table_sb/10_healer_table_sb.unity");
		list.Add("10_zoom_book", "Assets/scenes/10_healer_table_sb/10_zoom_book.unity");
		
		list.Add("11_castle_courtyard_sb", "Assets/scenes/11_castle_courtyard_sb/11_castle_courtyard_sb.unity");
		list.Add("11_zoom_cowherd", "Assets/scenes/11_castle_courtyard_sb/11_zoom_cowherd.unity");
		list.Add("11_zoom_barnyard", "Assets/scenes/11_castle_courtyard_sb/11_zoom_barnyard.unity");
		list.Add("11_zoom_well", "Assets/scenes/11_castle_courtyard_sb/11_zoom_well.unity");
		list.Add("11_zoom_door_owl", "Assets/scenes/11_castle_courtyard_sb/11_zoom_door_owl.unity");
		
		list.Add("12_workshop_sb", "Assets/scenes/12_workshop_sb/12_workshop_sb.unity");
		list.Add("12_zoom_dyeworks", "Assets/scenes/12_workshop_sb/12_zoom_dyeworks.unity");
		list.Add("12_zoom_needlework", "Assets/scenes/12_workshop_sb/12_zoom_needlework.unity");
		list.Add("12_zoom_fancywork", "Assets/scenes/12_workshop_sb/12_zoom_fancywork.unity");
		list.Add("12_zoom_loom", "Assets/scenes/12_workshop_sb/12_zoom_loom.unity");
		
		list.Add("12_mg_find_pair_sb", "Assets/scenes/12_mg_find_pair_sb/12_mg_find_pair_sb.unity");
		
		list.Add("13_mirrors_hall_sb", "Assets/scenes/13_mirrors_hall_sb/13_mirrors_hall_sb.unity");
		list.Add("13_zoom_help", "Assets/scenes/13_mirrors_hall_sb/13_zoom_help.unity");
		list.Add("13_zoom_pennant", "Assets/scenes/13_mirrors_hall_sb/13_zoom_pennant.unity");
		list.Add("13_zoom_stuffed_goat", "Assets/scenes/13_mirrors_hall_sb/13_zoom_stuffed_goat.unity");
		list.Add("13_zoom_fireplace", "Assets/scenes/13_mirrors_hall_sb/13_zoom_fireplace.unity");
		
		list.Add("14_tower_sb", "Assets/scenes/14_tower_sb/14_tower_sb.unity");
		list.Add("14_zoom_picture_dogs", "Assets/scenes/14_tower_sb/14_zoom_picture_dogs.unity");
		list.Add("14_zoom_picture_princess", "Assets/scenes/14_tower_sb/14_zoom_picture_princess.unity");
		list.Add("14_zoom_balcony_1", "Assets/scenes/14_tower_sb/14_zoom_balcony_1.unity");
		list.Add("14_zoom_balcony_2", "Assets/scenes/14_tower_sb/14_zoom_balcony_2.unity");
		
		// Here the main key itself contains "_mg_", and 15_zoom_sun is stored inside that same
		// folder rather than in a separate one.
		list.Add("15_mg_sundial_sb", "Assets/scenes/15_mg_sundial_sb/15_mg_sundial_sb.unity");
		list.Add("15_zoom_sun", "Assets/scenes/15_mg_sundial_sb/15_zoom_sun.unity");
		
		list.Add("16_bedroom_sb", "Assets/scenes/16_bedroom_sb/16_bedroom_sb.unity");
		list.Add("16_zoom_bed_moon", "Assets/scenes/16_bedroom_sb/16_zoom_bed_moon.unity");
		list.Add("16_zoom_telescope", "Assets/scenes/16_bedroom_sb/16_zoom_telescope.unity");
		list.Add("16_zoom_clavecin", "Assets/scenes/16_bedroom_sb/16_zoom_clavecin.unity");
		list.Add("16_zoom_door", "Assets/scenes/16_bedroom_sb/16_zoom_door.unity");
		list.Add("16_zoom_in_pedestal", "Assets/scenes/16_bedroom_sb/16_zoom_in_pedestal.unity");
		
		list.Add("16_mg_telescope_sb", "Assets/scenes/16_mg_telescope_sb/16_mg_telescope_sb.unity");
		
		list.Add("17_upstairs_wh", "Assets/scenes/17_upstairs_wh/17_upstairs_wh.unity");
		list.Add("17_zoom_picture", "Assets/scenes/17_upstairs_wh/17_zoom_picture.unity");
		list.Add("17_zoom_aspen_trees", "Assets/scenes/17_upstairs_wh/17_zoom_aspen_trees.unity");
		list.Add("17_zoom_grate", "Assets/scenes/17_upstairs_wh/17_zoom_grate.unity");
		list.Add("17_zoom_broom", "Assets/scenes/17_upstairs_wh/17_zoom_broom.unity");
		list.Add("17_zoom_sack", "Assets/scenes/17_upstairs_wh/17_zoom_sack.unity");
		
		list.Add("17_mg_fireball_wh", "Assets/scenes/17_mg_fireball_wh/17_mg_fireball_wh.unity");
		
		list.Add("18_swamp_intro", "Assets/scenes/18_swamp_sw/18_swamp_intro.unity");
		list.Add("18_swamp_sw", "Assets/scenes/18_swamp_sw/18_swamp_sw.unity");
		// Keys stay unique only through their numeric prefix. "18_zoom_nest" and "08_zoom_nest"
		// differ just in the leading digit, as do 09_zoom_bottle and 20_zoom_bottle. Dropping a
		// prefix would make Add throw on the duplicate and leave the whole table unbuilt.
		list.Add("18_zoom_nest", "Assets/scenes/18_swamp_sw/18_zoom_nest.unity");
		list.Add("18_zoom_grille", "Assets/scenes/18_swamp_sw/18_zoom_grille.unity");
		list.Add("18_zoom_waterside", "Assets/scenes/18_swamp_sw/18_zoom_waterside.unity");
		list.Add("18_zoom_chest", "Assets/scenes/18_swamp_sw/18_zoom_chest.unity");
		
		list.Add("18_mg_labyrinth_sw", "Assets/scenes/18_mg_labyrinth_sw/18_mg_labyrinth_sw.unity");
		
		list.Add("19_entrance_cave_sw", "Assets/scenes/19_entrance_cave_sw/19_entrance_cave_sw.unity");
		list.Add("19_zoom_boat", "Assets/scenes/19_entrance_cave_sw/19_zoom_boat.unity");
		list.Add("19_zoom_clock", "Assets/scenes/19_entrance_cave_sw/19_zoom_clock.unity");
		list.Add("19_zoom_gem_1", "Assets/scenes/19_entrance_cave_sw/19_zoom_gem_1.unity");
		list.Add("19_zoom_gem_2", "Assets/scenes/19_entrance_cave_sw/19_zoom_gem_2.unity");
		list.Add("19_zoom_gem_3", "Assets/scenes/19_entrance_cave_sw/19_zoom_gem_3.unity");
		list.Add("19_zoom_lens", "Assets/scenes/19_entrance_cave_sw/19_zoom_lens.unity");
		list.Add("19_zoom_lily_pad", "Assets/scenes/19_entrance_cave_sw/19_zoom_lily_pad.unity");
		
		list.Add("20_jewelry_table_sw", "Assets/scenes/20_jewelry_table_sw/20_jewelry_table_sw.unity");
		list.Add("20_zoom_bottle", "Assets/scenes/20_jewelry_table_sw/20_zoom_bottle.unity");
		list.Add("20_zoom_calendar", "Assets/scenes/20_jewelry_table_sw/20_zoom_calendar.unity");
		list.Add("20_zoom_casket", "Assets/scenes/20_jewelry_table_sw/20_zoom_casket.unity");
		list.Add("20_zoom_bag", "Assets/scenes/20_jewelry_table_sw/20_zoom_bag.unity");
		
		list.Add("21_cave_trolly_sw", "Assets/scenes/21_cave_trolly_sw/21_cave_trolly_sw.unity");
		list.Add("21_zoom_water_wheel", "Assets/scenes/21_cave_trolly_sw/21_zoom_water_wheel.unity");
		list.Add("21_zoom_dwarf_shunter", "Assets/scenes/21_cave_trolly_sw/21_zoom_dwarf_shunter.unity");
		list.Add("21_zoom_in_dwarf", "Assets/scenes/21_cave_trolly_sw/21_zoom_in_dwarf.unity");
		list.Add("21_zoom_furnace_trolley", "Assets/scenes/21_cave_trolly_sw/21_zoom_furnace_trolley.unity");
		list.Add("21_zoom_mechanism", "Assets/scenes/21_cave_trolly_sw/21_zoom_mechanism.unity");
		list.Add("21_zoom_tunnel", "Assets/scenes/21_cave_trolly_sw/21_zoom_tunnel.unity");
		
		list.Add("21_mg_mole_sw", "Assets/scenes/21_mg_mole_sw/21_mg_mole_sw.unity");
		
		list.Add("22_cave_lava_sw", "Assets/scenes/22_cave_lava_sw/22_cave_lava_sw.unity");
		list.Add("22_zoom_dwarf_smith", "Assets/scenes/22_cave_lava_sw/22_zoom_dwarf_smith.unity");
		
		list.Add("23_furnace_lava_sw", "Assets/scenes/23_furnace_lava_sw/23_furnace_lava_sw.unity");
		list.Add("23_zoom_stars", "Assets/scenes/23_furnace_lava_sw/23_zoom_stars.unity");
		
		list.Add("24_table_lava_cave_sw", "Assets/scenes/24_table_lava_cave_sw/24_table_lava_cave_sw.unity");
		list.Add("24_zoom_bird", "Assets/scenes/24_table_lava_cave_sw/24_zoom_bird.unity");
		
		list.Add("25_cave_ice_intro", "Assets/scenes/25_cave_ice_sw/25_cave_ice_intro.unity");
		list.Add("25_cave_ice_sw", "Assets/scenes/25_cave_ice_sw/25_cave_ice_sw.unity");
		list.Add("25_zoom_dwarf", "Assets/scenes/25_cave_ice_sw/25_zoom_dwarf.unity");
		list.Add("25_zoom_chess_table", "Assets/scenes/25_cave_ice_sw/25_zoom_chess_table.unity");
		list.Add("25_zoom_picture_cave", "Assets/scenes/25_cave_ice_sw/25_zoom_picture_cave.unity");
		
		list.Add("26_ice_head_intro", "Assets/scenes/26_ice_head_sw/26_ice_head_intro.unity");
		list.Add("26_ice_head_sw", "Assets/scenes/26_ice_head_sw/26_ice_head_sw.unity");
		list.Add("26_zoom_barrel", "Assets/scenes/26_ice_head_sw/26_zoom_barrel.unity");
		
		list.Add("27_cave_toxic_sw", "Assets/scenes/27_cave_toxic_sw/27_cave_toxic_sw.unity");
		list.Add("27_zoom_pipeline", "Assets/scenes/27_cave_toxic_sw/27_zoom_pipeline.unity");
		list.Add("27_zoom_pier", "Assets/scenes/27_cave_toxic_sw/27_zoom_pier.unity");
		list.Add("27_zoom_arbalest", "Assets/scenes/27_cave_toxic_sw/27_zoom_arbalest.unity");
		
		list.Add("28_boat_sw", "Assets/scenes/28_boat_sw/28_boat_sw.unity");
		list.Add("28_zoom_bag_dwarf", "Assets/scenes/28_boat_sw/28_zoom_bag_dwarf.unity");
		list.Add("28_zoom_in_boat", "Assets/scenes/28_boat_sw/28_zoom_in_boat.unity");
		list.Add("28_zoom_violoncello", "Assets/scenes/28_boat_sw/28_zoom_violoncello.unity");
		list.Add("28_zoom_code", "Assets/scenes/28_boat_sw/28_zoom_code.unity");
		
		list.Add("28_mg_drives_sw", "Assets/scenes/28_mg_drives_sw/28_mg_drives_sw.unity");
		
		list.Add("29_trap_hammers_intro", "Assets/scenes/29_trap_hammers_sw/29_trap_hammers_intro.unity");
		list.Add("29_trap_hammers_sw", "Assets/scenes/29_trap_hammers_sw/29_trap_hammers_sw.unity");
		list.Add("29_zoom_bamboo_sink", "Assets/scenes/29_trap_hammers_sw/29_zoom_bamboo_sink.unity");
		list.Add("29_zoom_wood_block", "Assets/scenes/29_trap_hammers_sw/29_zoom_wood_block.unity");
		list.Add("29_zoom_dwarf", "Assets/scenes/29_trap_hammers_sw/29_zoom_dwarf.unity");
		list.Add("29_zoom_circular_saw", "Assets/scenes/29_trap_hammers_sw/29_zoom_circular_saw.unity");
		
		list.Add("30_cableway_sw", "Assets/scenes/30_cableway_sw/30_cableway_sw.unity");
		list.Add("30_zoom_riverside", "Assets/scenes/30_cableway_sw/30_zoom_riverside.unity");
		list.Add("30_zoom_door_lock", "Assets/scenes/30_cableway_sw/30_zoom_door_lock.unity");
		list.Add("30_zoom_technical_room", "Assets/scenes/30_cableway_sw/30_zoom_technical_room.unity");
		list.Add("30_zoom_chest", "Assets/scenes/30_cableway_sw/30_zoom_chest.unity");
		
		list.Add("31_crystal_coffin_intro", "Assets/scenes/31_crystal_coffin_sw/31_crystal_coffin_intro.unity");
		list.Add("31_crystal_coffin_sw", "Assets/scenes/31_crystal_coffin_sw/31_crystal_coffin_sw.unity");
		list.Add("31_zoom_coffin", "Assets/scenes/31_crystal_coffin_sw/31_zoom_coffin.unity");
		list.Add("31_zoom_lock_coffin", "Assets/scenes/31_crystal_coffin_sw/31_zoom_lock_coffin.unity");
		list.Add("31_zoom_dwarf_cave", "Assets/scenes/31_crystal_coffin_sw/31_zoom_dwarf_cave.unity");
		
		list.Add("31_mg_dwarf_puzzle_sw", "Assets/scenes/31_mg_dwarf_puzzle_sw/31_mg_dwarf_puzzle_sw.unity");
		
		// 77_outro and 100_intro stay directly under Assets/scenes. The entries numbered 104 to
		// 142 that follow live one level deeper, under the extra CE subfolder.
		list.Add("77_outro", "Assets/scenes/77_outro/77_outro.unity");
		list.Add("100_intro", "Assets/scenes/100_intro/100_intro.unity");
		// 104_first_floor_wh and 04_first_floor_wh share a suffix, but they are separate keys with
		// separate files, and each resolves only through its own entry.
		list.Add("104_first_floor_wh", "Assets/scenes/CE/104_first_floor_wh/104_first_floor_wh.unity");
		list.Add("106_book_wh", "Assets/scenes/CE/106_book_wh/106_book_wh.unity");
		list.Add("107_mirror_wh", "Assets/scenes/CE/107_mirror_wh/107_mirror_wh.unity");
		list.Add("107_zoom_mirror_lake", "Assets/scenes/CE/107_mirror_wh/107_zoom_mirror_lake.unity");
		list.Add("107_zoom_mirror_witch", "Assets/scenes/CE/107_mirror_wh/107_zoom_mirror_witch.unity");
		list.Add("132_lake_intro", "Assets/scenes/CE/132_lake_r/132_lake_intro.unity");
		list.Add("132_lake_r", "Assets/scenes/CE/132_lake_r/132_lake_r.unity");
		list.Add("132_zoom_fishing_tackle", "Assets/scenes/CE/132_lake_r/132_zoom_fishing_tackle.unity");
		list.Add("132_zoom_trolley", "Assets/scenes/CE/132_lake_r/132_zoom_trolley.unity");
		list.Add("132_zoom_well", "Assets/scenes/CE/132_lake_r/132_zoom_well.unity");
		list.Add("132_zoom_gate", "Assets/scenes/CE/132_lake_r/132_zoom_gate.unity");
		list.Add("133_ranger_house_r", "Assets/scenes/CE/134_garden_r/133_ranger_house_r.unity");
		list.Add("133_zoom_picture_of_boat", "Assets/scenes/CE/134_garden_r/133_zoom_picture_of_boat.unity");
		list.Add("133_zoom_portrait_ranger", "Assets/scenes/CE/134_garden_r/133_zoom_portrait_ranger.unity");
		list.Add("133_zoom_table", "Assets/scenes/CE/134_garden_r/133_zoom_table.unity");
		list.Add("133_zoom_hearth", "Assets/scenes/CE/134_garden_r/133_zoom_hearth.unity");
		list.Add("134_garden_r", "Assets/scenes/CE/134_garden_r/134_garden_r.unity");
		list.Add("134_zoom_storeroom", "Assets/scenes/CE/134_garden_r/134_zoom_storeroom.unity");
		list.Add("134_zoom_timber", "Assets/scenes/CE/134_garden_r/134_zoom_timber.unity");
		list.Add("134_zoom_palm", "Assets/scenes/CE/134_garden_r/134_zoom_palm.unity");
		list.Add("134_zoom_cat_flower", "Assets/scenes/CE/134_garden_r/134_zoom_cat_flower.unity");
		list.Add("135_boat_r", "Assets/scenes/CE/135_boat_r/135_boat_r.unity");
		list.Add("135_zoom_anchor", "Assets/scenes/CE/135_boat_r/135_zoom_anchor.unity");
		list.Add("135_zoom_in_boat", "Assets/scenes/CE/135_boat_r/135_zoom_in_boat.unity");
		list.Add("136_volcanic_island_intro", "Assets/scenes/CE/136_volcanic_island_r/136_volcanic_island_intro.unity");
		list.Add("136_volcanic_island_r", "Assets/scenes/CE/136_volcanic_island_r/136_volcanic_island_r.unity");
		list.Add("136_zoom_in_boat", "Assets/scenes/CE/136_volcanic_island_r/136_zoom_in_boat.unity");
		list.Add("136_zoom_muzzle", "Assets/scenes/CE/136_volcanic_island_r/136_zoom_muzzle.unity");
		list.Add("136_zoom_bridge", "Assets/scenes/CE/136_volcanic_island_r/136_zoom_bridge.unity");
		list.Add("137_fiery_cave_r", "Assets/scenes/CE/137_fiery_cave_r/137_fiery_cave_r.unity");
		list.Add("137_zoom_snowflake_key", "Assets/scenes/CE/137_fiery_cave_r/137_zoom_snowflake_key.unity");
		list.Add("137_zoom_water_drop_key", "Assets/scenes/CE/137_fiery_cave_r/137_zoom_water_drop_key.unity");
		list.Add("137_zoom_witch", "Assets/scenes/CE/137_fiery_cave_r/137_zoom_witch.unity");
		// Both of these keys resolve into the 137_mg_fire_salamander_r folder, whose name matches
		// neither key, so only this table links them to their files.
		list.Add("137_mg_drops", "Assets/scenes/CE/137_mg_fire_salamander_r/137_mg_drops.unity");
		list.Add("137_mg_snowflakes", "Assets/scenes/CE/137_mg_fire_salamander_r/137_mg_snowflakes.unity");
		list.Add("138_island_tower_r", "Assets/scenes/CE/138_island_tower_r/138_island_tower_r.unity");
		list.Add("138_zoom_osier_tree", "Assets/scenes/CE/138_island_tower_r/138_zoom_osier_tree.unity");
		list.Add("138_zoom_fountain", "Assets/scenes/CE/138_island_tower_r/138_zoom_fountain.unity");
		list.Add("138_zoom_alcove", "Assets/scenes/CE/138_island_tower_r/138_zoom_alcove.unity");
		list.Add("138_zoom_door", "Assets/scenes/CE/138_island_tower_r/138_zoom_door.unity");
		list.Add("139_tower_r", "Assets/scenes/CE/139_tower_r/139_tower_r.unity");
		list.Add("139_zoom_window", "Assets/scenes/CE/139_tower_r/139_zoom_window.unity");
		// This key follows the same pattern as the earlier "_mg_" keys, with a folder of its own,
		// here under CE.
		list.Add("139_mg_vegetables_r", "Assets/scenes/CE/139_mg_vegetables_r/139_mg_vegetables_r.unity");
		list.Add("140_dome_tower_r", "Assets/scenes/CE/140_dome_tower_r/140_dome_tower_r.unity");
		list.Add("140_zoom_puppet", "Assets/scenes/CE/140_dome_tower_r/140_zoom_puppet.unity");
		list.Add("140_zoom_spyglass", "Assets/scenes/CE/140_dome_tower_r/140_zoom_spyglass.unity");
		list.Add("140_zoom_charms_trolley", "Assets/scenes/CE/140_dome_tower_r/140_zoom_charms_trolley.unity");
		list.Add("140_zoom_book", "Assets/scenes/CE/140_dome_tower_r/140_zoom_book.unity");
		list.Add("142_kitchen_r", "Assets/scenes/CE/142_kitchen_r/142_kitchen_r.unity");
		list.Add("142_zoom_furnace", "Assets/scenes/CE/142_kitchen_r/142_zoom_furnace.unity");
		list.Add("142_zoom_box", "Assets/scenes/CE/142_kitchen_r/142_zoom_box.unity");
		list.Add("142_zoom_cooker", "Assets/scenes/CE/142_kitchen_r/142_zoom_cooker.unity");
		// Unlike the CE entries just above, 177_outro sits at the top level of Assets/scenes.
		list.Add("177_outro", "Assets/scenes/177_outro/177_outro.unity");
		
		// Reached only when every Add has succeeded; after this assignment List stops calling
		// Create.
		s_levelsList = list;
	}

	/// <summary>
	/// Returns the live table, not a copy. A name that is not present makes the dictionary indexer
	/// throw KeyNotFoundException, while TryGetValue or ContainsKey let a caller test a name first.
	/// Example: List()["01_prison_wh"] gives Assets/scenes/01_prison_wh/01_prison_wh.unity.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, string> List ()
	{
		// The null check makes the build lazy: the first call pays for every Add in Create, and
		// later calls return at once.
		if (s_levelsList == null) {
			Create();
		}
		
		// Non-null at this point, since Create either assigned the field or threw before reaching
		// here.
		return s_levelsList;
	}
}
