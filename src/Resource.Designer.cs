#pragma warning disable 1591

namespace ElbeRel {
	
	
	/// <summary>
	///  Wrapper class for application, device, and remote-component resources
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public partial class Array {
			
			// aapt resource value: 0x7f0b0000
			public const int age_list = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int category_list = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int countries = 2131427330;
			
			// aapt resource value: 0x7f0b0003
			public const int country_codes = 2131427331;
			
			// aapt resource value: 0x7f0b0004
			public const int hours_array = 2131427332;
			
			// aapt resource value: 0x7f0b0005
			public const int timeslots = 2131427333;
			
			// aapt resource value: 0x7f0b0006
			public const int schedule_days = 2131427334;
			
			// aapt resource value: 0x7f0b0007
			public const int schedule_hours = 2131427335;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}
		
		public class Dimension {
			
			// aapt resource value: 0x7f0a0018
			public const int abc_action_bar_content_inset_material = 2131558424;
			
			// aapt resource value: 0x7f0a0019
			public const int abc_action_bar_content_inset_with_nav = 2131558425;
			
			// aapt resource value: 0x7f0a000d
			public const int abc_action_bar_default_height_material = 2131558413;
			
			// aapt resource value: 0x7f0a001a
			public const int abc_action_bar_default_padding_end_material = 2131558426;
			
			// aapt resource value: 0x7f0a001b
			public const int abc_action_bar_default_padding_start_material = 2131558427;
			
			// aapt resource value: 0x7f0a001d
			public const int abc_action_bar_elevation_material = 2131558429;
			
			// aapt resource value: 0x7f0a001e
			public const int abc_action_bar_icon_vertical_padding_material = 2131558430;
			
			// aapt resource value: 0x7f0a001f
			public const int abc_action_bar_overflow_padding_end_material = 2131558431;
			
			// aapt resource value: 0x7f0a0020
			public const int abc_action_bar_overflow_padding_start_material = 2131558432;
			
			// aapt resource value: 0x7f0a000e
			public const int abc_action_bar_progress_bar_size = 2131558414;
			
			// aapt resource value: 0x7f0a0021
			public const int abc_action_bar_stacked_max_height = 2131558433;
			
			// aapt resource value: 0x7f0a0022
			public const int abc_action_bar_stacked_tab_max_width = 2131558434;
			
			// aapt resource value: 0x7f0a0023
			public const int abc_action_bar_subtitle_bottom_margin_material = 2131558435;
			
			// aapt resource value: 0x7f0a0024
			public const int abc_action_bar_subtitle_top_margin_material = 2131558436;
			
			// aapt resource value: 0x7f0a0025
			public const int abc_action_button_min_height_material = 2131558437;
			
			// aapt resource value: 0x7f0a0026
			public const int abc_action_button_min_width_material = 2131558438;
			
			// aapt resource value: 0x7f0a0027
			public const int abc_action_button_min_width_overflow_material = 2131558439;
			
			// aapt resource value: 0x7f0a000c
			public const int abc_alert_dialog_button_bar_height = 2131558412;
			
			// aapt resource value: 0x7f0a0028
			public const int abc_button_inset_horizontal_material = 2131558440;
			
			// aapt resource value: 0x7f0a0029
			public const int abc_button_inset_vertical_material = 2131558441;
			
			// aapt resource value: 0x7f0a002a
			public const int abc_button_padding_horizontal_material = 2131558442;
			
			// aapt resource value: 0x7f0a002b
			public const int abc_button_padding_vertical_material = 2131558443;
			
			// aapt resource value: 0x7f0a002c
			public const int abc_cascading_menus_min_smallest_width = 2131558444;
			
			// aapt resource value: 0x7f0a0011
			public const int abc_config_prefDialogWidth = 2131558417;
			
			// aapt resource value: 0x7f0a002d
			public const int abc_control_corner_material = 2131558445;
			
			// aapt resource value: 0x7f0a002e
			public const int abc_control_inset_material = 2131558446;
			
			// aapt resource value: 0x7f0a002f
			public const int abc_control_padding_material = 2131558447;
			
			// aapt resource value: 0x7f0a0012
			public const int abc_dialog_fixed_height_major = 2131558418;
			
			// aapt resource value: 0x7f0a0013
			public const int abc_dialog_fixed_height_minor = 2131558419;
			
			// aapt resource value: 0x7f0a0014
			public const int abc_dialog_fixed_width_major = 2131558420;
			
			// aapt resource value: 0x7f0a0015
			public const int abc_dialog_fixed_width_minor = 2131558421;
			
			// aapt resource value: 0x7f0a0030
			public const int abc_dialog_list_padding_bottom_no_buttons = 2131558448;
			
			// aapt resource value: 0x7f0a0031
			public const int abc_dialog_list_padding_top_no_title = 2131558449;
			
			// aapt resource value: 0x7f0a0016
			public const int abc_dialog_min_width_major = 2131558422;
			
			// aapt resource value: 0x7f0a0017
			public const int abc_dialog_min_width_minor = 2131558423;
			
			// aapt resource value: 0x7f0a0032
			public const int abc_dialog_padding_material = 2131558450;
			
			// aapt resource value: 0x7f0a0033
			public const int abc_dialog_padding_top_material = 2131558451;
			
			// aapt resource value: 0x7f0a0034
			public const int abc_dialog_title_divider_material = 2131558452;
			
			// aapt resource value: 0x7f0a0035
			public const int abc_disabled_alpha_material_dark = 2131558453;
			
			// aapt resource value: 0x7f0a0036
			public const int abc_disabled_alpha_material_light = 2131558454;
			
			// aapt resource value: 0x7f0a0037
			public const int abc_dropdownitem_icon_width = 2131558455;
			
			// aapt resource value: 0x7f0a0038
			public const int abc_dropdownitem_text_padding_left = 2131558456;
			
			// aapt resource value: 0x7f0a0039
			public const int abc_dropdownitem_text_padding_right = 2131558457;
			
			// aapt resource value: 0x7f0a003a
			public const int abc_edit_text_inset_bottom_material = 2131558458;
			
			// aapt resource value: 0x7f0a003b
			public const int abc_edit_text_inset_horizontal_material = 2131558459;
			
			// aapt resource value: 0x7f0a003c
			public const int abc_edit_text_inset_top_material = 2131558460;
			
			// aapt resource value: 0x7f0a003d
			public const int abc_floating_window_z = 2131558461;
			
			// aapt resource value: 0x7f0a003e
			public const int abc_list_item_padding_horizontal_material = 2131558462;
			
			// aapt resource value: 0x7f0a003f
			public const int abc_panel_menu_list_width = 2131558463;
			
			// aapt resource value: 0x7f0a0040
			public const int abc_progress_bar_height_material = 2131558464;
			
			// aapt resource value: 0x7f0a0041
			public const int abc_search_view_preferred_height = 2131558465;
			
			// aapt resource value: 0x7f0a0042
			public const int abc_search_view_preferred_width = 2131558466;
			
			// aapt resource value: 0x7f0a0043
			public const int abc_seekbar_track_background_height_material = 2131558467;
			
			// aapt resource value: 0x7f0a0044
			public const int abc_seekbar_track_progress_height_material = 2131558468;
			
			// aapt resource value: 0x7f0a0045
			public const int abc_select_dialog_padding_start_material = 2131558469;
			
			// aapt resource value: 0x7f0a001c
			public const int abc_switch_padding = 2131558428;
			
			// aapt resource value: 0x7f0a0046
			public const int abc_text_size_body_1_material = 2131558470;
			
			// aapt resource value: 0x7f0a0047
			public const int abc_text_size_body_2_material = 2131558471;
			
			// aapt resource value: 0x7f0a0048
			public const int abc_text_size_button_material = 2131558472;
			
			// aapt resource value: 0x7f0a0049
			public const int abc_text_size_caption_material = 2131558473;
			
			// aapt resource value: 0x7f0a004a
			public const int abc_text_size_display_1_material = 2131558474;
			
			// aapt resource value: 0x7f0a004b
			public const int abc_text_size_display_2_material = 2131558475;
			
			// aapt resource value: 0x7f0a004c
			public const int abc_text_size_display_3_material = 2131558476;
			
			// aapt resource value: 0x7f0a004d
			public const int abc_text_size_display_4_material = 2131558477;
			
			// aapt resource value: 0x7f0a004e
			public const int abc_text_size_headline_material = 2131558478;
			
			// aapt resource value: 0x7f0a004f
			public const int abc_text_size_large_material = 2131558479;
			
			// aapt resource value: 0x7f0a0050
			public const int abc_text_size_medium_material = 2131558480;
			
			// aapt resource value: 0x7f0a0051
			public const int abc_text_size_menu_header_material = 2131558481;
			
			// aapt resource value: 0x7f0a0052
			public const int abc_text_size_menu_material = 2131558482;
			
			// aapt resource value: 0x7f0a0053
			public const int abc_text_size_small_material = 2131558483;
			
			// aapt resource value: 0x7f0a0054
			public const int abc_text_size_subhead_material = 2131558484;
			
			// aapt resource value: 0x7f0a000f
			public const int abc_text_size_subtitle_material_toolbar = 2131558415;
			
			// aapt resource value: 0x7f0a0055
			public const int abc_text_size_title_material = 2131558485;
			
			// aapt resource value: 0x7f0a0010
			public const int abc_text_size_title_material_toolbar = 2131558416;
			
			// aapt resource value: 0x7f0a0091
			public const int compat_button_inset_horizontal_material = 2131558545;
			
			// aapt resource value: 0x7f0a0092
			public const int compat_button_inset_vertical_material = 2131558546;
			
			// aapt resource value: 0x7f0a0093
			public const int compat_button_padding_horizontal_material = 2131558547;
			
			// aapt resource value: 0x7f0a0094
			public const int compat_button_padding_vertical_material = 2131558548;
			
			// aapt resource value: 0x7f0a0095
			public const int compat_control_corner_material = 2131558549;
			
			// aapt resource value: 0x7f0a006f
			public const int design_appbar_elevation = 2131558511;
			
			// aapt resource value: 0x7f0a0070
			public const int design_bottom_navigation_active_item_max_width = 2131558512;
			
			// aapt resource value: 0x7f0a0071
			public const int design_bottom_navigation_active_text_size = 2131558513;
			
			// aapt resource value: 0x7f0a0072
			public const int design_bottom_navigation_elevation = 2131558514;
			
			// aapt resource value: 0x7f0a0073
			public const int design_bottom_navigation_height = 2131558515;
			
			// aapt resource value: 0x7f0a0074
			public const int design_bottom_navigation_item_max_width = 2131558516;
			
			// aapt resource value: 0x7f0a0075
			public const int design_bottom_navigation_item_min_width = 2131558517;
			
			// aapt resource value: 0x7f0a0076
			public const int design_bottom_navigation_margin = 2131558518;
			
			// aapt resource value: 0x7f0a0077
			public const int design_bottom_navigation_shadow_height = 2131558519;
			
			// aapt resource value: 0x7f0a0078
			public const int design_bottom_navigation_text_size = 2131558520;
			
			// aapt resource value: 0x7f0a0079
			public const int design_bottom_sheet_modal_elevation = 2131558521;
			
			// aapt resource value: 0x7f0a007a
			public const int design_bottom_sheet_peek_height_min = 2131558522;
			
			// aapt resource value: 0x7f0a007b
			public const int design_fab_border_width = 2131558523;
			
			// aapt resource value: 0x7f0a007c
			public const int design_fab_elevation = 2131558524;
			
			// aapt resource value: 0x7f0a007d
			public const int design_fab_image_size = 2131558525;
			
			// aapt resource value: 0x7f0a007e
			public const int design_fab_size_mini = 2131558526;
			
			// aapt resource value: 0x7f0a007f
			public const int design_fab_size_normal = 2131558527;
			
			// aapt resource value: 0x7f0a0080
			public const int design_fab_translation_z_pressed = 2131558528;
			
			// aapt resource value: 0x7f0a0081
			public const int design_navigation_elevation = 2131558529;
			
			// aapt resource value: 0x7f0a0082
			public const int design_navigation_icon_padding = 2131558530;
			
			// aapt resource value: 0x7f0a0083
			public const int design_navigation_icon_size = 2131558531;
			
			// aapt resource value: 0x7f0a0067
			public const int design_navigation_max_width = 2131558503;
			
			// aapt resource value: 0x7f0a0084
			public const int design_navigation_padding_bottom = 2131558532;
			
			// aapt resource value: 0x7f0a0085
			public const int design_navigation_separator_vertical_padding = 2131558533;
			
			// aapt resource value: 0x7f0a0068
			public const int design_snackbar_action_inline_max_width = 2131558504;
			
			// aapt resource value: 0x7f0a0069
			public const int design_snackbar_background_corner_radius = 2131558505;
			
			// aapt resource value: 0x7f0a0086
			public const int design_snackbar_elevation = 2131558534;
			
			// aapt resource value: 0x7f0a006a
			public const int design_snackbar_extra_spacing_horizontal = 2131558506;
			
			// aapt resource value: 0x7f0a006b
			public const int design_snackbar_max_width = 2131558507;
			
			// aapt resource value: 0x7f0a006c
			public const int design_snackbar_min_width = 2131558508;
			
			// aapt resource value: 0x7f0a0087
			public const int design_snackbar_padding_horizontal = 2131558535;
			
			// aapt resource value: 0x7f0a0088
			public const int design_snackbar_padding_vertical = 2131558536;
			
			// aapt resource value: 0x7f0a006d
			public const int design_snackbar_padding_vertical_2lines = 2131558509;
			
			// aapt resource value: 0x7f0a0089
			public const int design_snackbar_text_size = 2131558537;
			
			// aapt resource value: 0x7f0a008a
			public const int design_tab_max_width = 2131558538;
			
			// aapt resource value: 0x7f0a006e
			public const int design_tab_scrollable_min_width = 2131558510;
			
			// aapt resource value: 0x7f0a008b
			public const int design_tab_text_size = 2131558539;
			
			// aapt resource value: 0x7f0a008c
			public const int design_tab_text_size_2line = 2131558540;
			
			// aapt resource value: 0x7f0a0056
			public const int disabled_alpha_material_dark = 2131558486;
			
			// aapt resource value: 0x7f0a0057
			public const int disabled_alpha_material_light = 2131558487;
			
			// aapt resource value: 0x7f0a0000
			public const int fastscroll_default_thickness = 2131558400;
			
			// aapt resource value: 0x7f0a0001
			public const int fastscroll_margin = 2131558401;
			
			// aapt resource value: 0x7f0a0002
			public const int fastscroll_minimum_range = 2131558402;
			
			// aapt resource value: 0x7f0a0058
			public const int highlight_alpha_material_colored = 2131558488;
			
			// aapt resource value: 0x7f0a0059
			public const int highlight_alpha_material_dark = 2131558489;
			
			// aapt resource value: 0x7f0a005a
			public const int highlight_alpha_material_light = 2131558490;
			
			// aapt resource value: 0x7f0a005b
			public const int hint_alpha_material_dark = 2131558491;
			
			// aapt resource value: 0x7f0a005c
			public const int hint_alpha_material_light = 2131558492;
			
			// aapt resource value: 0x7f0a005d
			public const int hint_pressed_alpha_material_dark = 2131558493;
			
			// aapt resource value: 0x7f0a005e
			public const int hint_pressed_alpha_material_light = 2131558494;
			
			// aapt resource value: 0x7f0a0003
			public const int item_touch_helper_max_drag_scroll_per_frame = 2131558403;
			
			// aapt resource value: 0x7f0a0004
			public const int item_touch_helper_swipe_escape_max_velocity = 2131558404;
			
			// aapt resource value: 0x7f0a0005
			public const int item_touch_helper_swipe_escape_velocity = 2131558405;
			
			// aapt resource value: 0x7f0a0006
			public const int mr_controller_volume_group_list_item_height = 2131558406;
			
			// aapt resource value: 0x7f0a0007
			public const int mr_controller_volume_group_list_item_icon_size = 2131558407;
			
			// aapt resource value: 0x7f0a0008
			public const int mr_controller_volume_group_list_max_height = 2131558408;
			
			// aapt resource value: 0x7f0a000b
			public const int mr_controller_volume_group_list_padding_top = 2131558411;
			
			// aapt resource value: 0x7f0a0009
			public const int mr_dialog_fixed_width_major = 2131558409;
			
			// aapt resource value: 0x7f0a000a
			public const int mr_dialog_fixed_width_minor = 2131558410;
			
			// aapt resource value: 0x7f0a0096
			public const int notification_action_icon_size = 2131558550;
			
			// aapt resource value: 0x7f0a0097
			public const int notification_action_text_size = 2131558551;
			
			// aapt resource value: 0x7f0a0098
			public const int notification_big_circle_margin = 2131558552;
			
			// aapt resource value: 0x7f0a008e
			public const int notification_content_margin_start = 2131558542;
			
			// aapt resource value: 0x7f0a0099
			public const int notification_large_icon_height = 2131558553;
			
			// aapt resource value: 0x7f0a009a
			public const int notification_large_icon_width = 2131558554;
			
			// aapt resource value: 0x7f0a008f
			public const int notification_main_column_padding_top = 2131558543;
			
			// aapt resource value: 0x7f0a0090
			public const int notification_media_narrow_margin = 2131558544;
			
			// aapt resource value: 0x7f0a009b
			public const int notification_right_icon_size = 2131558555;
			
			// aapt resource value: 0x7f0a008d
			public const int notification_right_side_padding_top = 2131558541;
			
			// aapt resource value: 0x7f0a009c
			public const int notification_small_icon_background_padding = 2131558556;
			
			// aapt resource value: 0x7f0a009d
			public const int notification_small_icon_size_as_large = 2131558557;
			
			// aapt resource value: 0x7f0a009e
			public const int notification_subtext_size = 2131558558;
			
			// aapt resource value: 0x7f0a009f
			public const int notification_top_pad = 2131558559;
			
			// aapt resource value: 0x7f0a00a0
			public const int notification_top_pad_large_text = 2131558560;
			
			// aapt resource value: 0x7f0a005f
			public const int tooltip_corner_radius = 2131558495;
			
			// aapt resource value: 0x7f0a0060
			public const int tooltip_horizontal_padding = 2131558496;
			
			// aapt resource value: 0x7f0a0061
			public const int tooltip_margin = 2131558497;
			
			// aapt resource value: 0x7f0a0062
			public const int tooltip_precise_anchor_extra_offset = 2131558498;
			
			// aapt resource value: 0x7f0a0063
			public const int tooltip_precise_anchor_threshold = 2131558499;
			
			// aapt resource value: 0x7f0a0064
			public const int tooltip_vertical_padding = 2131558500;
			
			// aapt resource value: 0x7f0a0065
			public const int tooltip_y_offset_non_touch = 2131558501;
			
			// aapt resource value: 0x7f0a0066
			public const int tooltip_y_offset_touch = 2131558502;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int add_typeheel_icon = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int arrow_left_button_normal = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int arrow_right_button_normal = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int autopilot_appdotnet = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int autopilot_facebook = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int autopilot_gplus = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int autopilot_linkedin = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int autopilot_twitter = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int basiccyan = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int BlueButton = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int btn_x = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int btnBottomDomDScanDown = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int btnBottomDomDScanUp = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int btnBottomDScanDown = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int btnBottomDScanUp = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int btnBottomOptionsDScanDown = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int btnBottomOptionsDScanUp = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int btnBottomSearchDScanDown = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int btnBottomSearchDScanUp = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int btnBottomSoundOffDScanDown = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int btnBottomSoundOffScan = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int btnBottomSoundOnDScanDown = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int btnBottomSoundOnScan = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int btnBottomTelritroDScanDown = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int btnBottomTelritroDScanUp = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int bulk_open_button_normal = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int circle_dot_off = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int circle_dot_on = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int control_blue_selector = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int control_empty_selector = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int delete_typeheel_icon = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int edit_open_button_normal = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int favorite_typeheel_icon = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int GrayButton = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int GrayZB3 = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int grey_area_lt = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int grey_area_rt = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int hamburger_open_button_normal = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int notification_icon = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int popup_content_1 = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int popup_content_2 = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int search_open_button_normal = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int star16 = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int star16w = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int tag_button_manage = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int tagcloud_top_button = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int tagcloud_top_button_pressed = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int user_setting_switch_off = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int user_setting_switch_on = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int white_area_lt = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int white_area_rt = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int WhiteButton = 2130837555;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f040000
			public const int autopilot_row = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int AutopilotSpredfastAccountItem = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int buffer_profile = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int carousel_item = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int domain_row = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int dropdown = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int feed_button = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int fragment_billing = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int keyword_item = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int layout_billing_page = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int layout_billing_page_feature = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int layout_compose_attachments = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int player_portal_402 = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int Registration = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int RegistrationPage = 2130968590;
			
			// aapt resource value: 0x7f04000f
			public const int Screen_PlayerOrient = 2130968591;
			
			// aapt resource value: 0x7f040010
			public const int searchterm = 2130968592;
			
			// aapt resource value: 0x7f040011
			public const int SimpleSpinnerItem = 2130968593;
			
			// aapt resource value: 0x7f040012
			public const int SlideshowFeaturePage = 2130968594;
			
			// aapt resource value: 0x7f040013
			public const int spinner = 2130968595;
			
			// aapt resource value: 0x7f040014
			public const int spinner_item = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int spinner_item_white = 2130968597;
			
			// aapt resource value: 0x7f040016
			public const int spinner_text = 2130968598;
			
			// aapt resource value: 0x7f040017
			public const int Splash = 2130968599;
			
			// aapt resource value: 0x7f040018
			public const int submit_select_item = 2130968600;
			
			// aapt resource value: 0x7f040019
			public const int support_simple_spinner_dropdown_item = 2130968601;
			
			// aapt resource value: 0x7f04001a
			public const int TagCloudEntry = 2130968602;
			
			// aapt resource value: 0x7f04001b
			public const int tagCloudTagContainer = 2130968603;
			
			// aapt resource value: 0x7f04001c
			public const int topic_entry_topickeyword = 2130968604;
			
			// aapt resource value: 0x7f04001d
			public const int topic_entry_topicschedule = 2130968605;
			
			// aapt resource value: 0x7f04001e
			public const int topic_list_item = 2130968606;
			
			// aapt resource value: 0x7f04001f
			public const int topicitem = 2130968607;
			
			// aapt resource value: 0x7f040020
			public const int Verification = 2130968608;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f0f0000
			public const int AlvoroGCMURL = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int cannot_play_no_internet = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int cannot_play_roaming = 2131689474;
			
			// aapt resource value: 0x7f0f0003
			public const int cannot_play_wifi_only = 2131689475;
			
			// aapt resource value: 0x7f0f0004
			public const int community_url = 2131689476;
			
			// aapt resource value: 0x7f0f0005
			public const int country_error = 2131689477;
			
			// aapt resource value: 0x7f0f0006
			public const int email_error_empty = 2131689478;
			
			// aapt resource value: 0x7f0f0007
			public const int email_error_format = 2131689479;
			
			// aapt resource value: 0x7f0f0008
			public const int LblCodeEmpty = 2131689480;
			
			// aapt resource value: 0x7f0f0009
			public const int LblCodeFormat = 2131689481;
			
			// aapt resource value: 0x7f0f000a
			public const int LblCodeInvalid = 2131689482;
			
			// aapt resource value: 0x7f0f000b
			public const int LblEmailMessageA = 2131689483;
			
			// aapt resource value: 0x7f0f000c
			public const int LblEmailMessageB = 2131689484;
			
			// aapt resource value: 0x7f0f000d
			public const int password_check = 2131689485;
			
			// aapt resource value: 0x7f0f000e
			public const int password_email_forgot_password_sent_caption = 2131689486;
			
			// aapt resource value: 0x7f0f000f
			public const int password_error = 2131689487;
			
			// aapt resource value: 0x7f0f0010
			public const int password_forgot_password_failed_caption = 2131689488;
			
			// aapt resource value: 0x7f0f0011
			public const int prompt_No_more_to_play_message = 2131689489;
			
			// aapt resource value: 0x7f0f0012
			public const int RegisterUrl = 2131689490;
			
			// aapt resource value: 0x7f0f0013
			public const int tag_glance = 2131689491;
			
			// aapt resource value: 0x7f0f0014
			public const int tripwire_url = 2131689492;
			
			// aapt resource value: 0x7f0f0015
			public const int URL_API_RegisterHandset = 2131689493;
			
			// aapt resource value: 0x7f0f0016
			public const int UserAccountUpdateURL = 2131689494;
			
			// aapt resource value: 0x7f0f0017
			public const int web_url_register = 2131689495;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
