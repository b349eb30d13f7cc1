#pragma warning disable 1591

namespace ElbeRel
{
	public partial class Resource
	{
		
		public partial class Id
		{
			
			public const int ALERT_ENTRY_VIEWHOLDER = 2131623970;
			
			public const int ALT = 2131624000;
			
			public const int BtnEditRegistration = 2131624909;
			
			public const int BtnVerificationCode = 2131624910;
			
			public const int CTRL = 2131624001;
			
			public const int EDIT_ENTRY_VIEWHOLDER = 2131623969;
			
			public const int EmailAddress = 2131624911;
			
			public const int FUNCTION = 2131624002;
			
			public const int LayoutWebViewGui = 2131624912;
			
			public const int META = 2131624003;
			
			public const int MainVideoPlayerView1 = 2131624913;
			
			public const int MainView = 2131624914;
			
			public const int NavSeparator1 = 2131624327;
			
			public const int NavSeparator2 = 2131624329;
			
			public const int NavSeparator3 = 2131624331;
			
			public const int PostBox_ViewHolder = 2131624915;
			
			public const int SEARCH_NOTIFICATION_VIEWHOLDER = 2131623968;
			
			public const int SHIFT = 2131624004;
			
			public const int SYM = 2131624005;
			
			public const int SplashImageBackground = 2131624461;
			
			public const int SplashImageView = 2131624525;
			
			public const int SplashLayout = 2131624459;
			
			public const int SplashPadding = 2131624460;
			
			public const int SplashProgressBar = 2131624463;
			
			public const int SplashProgressLayout = 2131624462;
			
			public const int SplashVersionText = 2131624464;
			
			public const int TAG_CAROUSEL_OBJECT_VIEWHOLDER = 2131623965;
			
			public const int TAG_CLOUD_OBJECT_VIEWHOLDER = 2131623966;
			
			public const int TAG_CLOUD_PROFILE_VIEWHOLDER = 2131623967;
			
			public const int UIoptionHideBigRow = 2131624916;
			
			public const int UIoptionHideMute = 2131624917;
			
			public const int UIoptionHideShare = 2131624918;
			
			public const int UIoptionHideSmallRow = 2131624919;
			
			public const int UIoptionKeywordsOnList = 2131624920;
			
			public const int UIoptionPicOnList = 2131624921;
			
			public const int UiSate2LblDomainName = 2131624922;
			
			public const int UiSate2LblMediaTitle = 2131624923;
			
			public const int UiSate2LblMediaUpdated = 2131624924;
			
			public const int UiState2 = 2131624925;
			
			public const int UiStateAd = 2131624926;
			
			public const int VerificationCode = 2131624927;
			
			public const int action0 = 2131624817;
			
			public const int action_bar = 2131624075;
			
			public const int action_bar_activity_content = 2131623937;
			
			public const int action_bar_container = 2131624074;
			
			public const int action_bar_root = 2131624070;
			
			public const int action_bar_spinner = 2131623938;
			
			public const int action_bar_subtitle = 2131624042;
			
			public const int action_bar_title = 2131624041;
			
			public const int action_button = 2131624928;
			
			public const int action_container = 2131624814;
			
			public const int action_context_bar = 2131624076;
			
			public const int action_divider = 2131624821;
			
			public const int action_image = 2131624815;
			
			public const int action_menu_divider = 2131623939;
			
			public const int action_menu_presenter = 2131623940;
			
			public const int action_mode_bar = 2131624072;
			
			public const int action_mode_bar_stub = 2131624071;
			
			public const int action_mode_close_button = 2131624043;
			
			public const int action_overlay = 2131624929;
			
			public const int action_text = 2131624816;
			
			public const int actions = 2131624830;
			
			public const int activity_chooser_view_content = 2131624044;
			
			public const int ad_countdown_label = 2131624930;
			
			public const int ad_domain_label = 2131624931;
			
			public const int ad_media_info_label = 2131624932;
			
			public const int ad_target_image = 2131624933;
			
			public const int ad_title_label = 2131624934;
			
			public const int @add = 2131623989;
			
			public const int addAutopilotYesButton = 2131624935;
			
			public const int adjust_height = 2131623971;
			
			public const int adjust_width = 2131623972;
			
			public const int agree_button = 2131624318;
			
			public const int agreement_text = 2131624313;
			
			public const int alertTitle = 2131624063;
			
			public const int all = 2131624031;
			
			public const int always = 2131624006;
			
			public const int @async = 2131624035;
			
			public const int auto = 2131623977;
			
			public const int auto_pilot_post_to_feed_email = 2131624936;
			
			public const int autopilotAPI = 2131624181;
			
			public const int autopilotAPICompanyPicker = 2131624184;
			
			public const int autopilotAPIInitiativePicker = 2131624185;
			
			public const int autopilotAPILabel = 2131624183;
			
			public const int autopilotAPILayout = 2131624182;
			
			public const int autopilotAPIServicePicker = 2131624186;
			
			public const int autopilotAdvancedSearchLayout = 2131624111;
			
			public const int autopilotAdvancedSearchToggle = 2131624123;
			
			public const int autopilotAll = 2131624937;
			
			public const int autopilotBackButton = 2131624207;
			
			public const int autopilotButtons = 2131624204;
			
			public const int autopilotCampaignAdd = 2131624162;
			
			public const int autopilotCampaignButton = 2131624165;
			
			public const int autopilotCampaignLabel = 2131624161;
			
			public const int autopilotCampaignLayout = 2131624159;
			
			public const int autopilotCampaignLayout2 = 2131624160;
			
			public const int autopilotCampaignPicker = 2131624168;
			
			public const int autopilotCampaignText = 2131624164;
			
			public const int autopilotCampaignTextLayout = 2131624163;
			
			public const int autopilotCancelDeleteButton = 2131624215;
			
			public const int autopilotConfirmButtons = 2131624213;
			
			public const int autopilotConfirmCancelButton = 2131624938;
			
			public const int autopilotConfirmDelete = 2131624208;
			
			public const int autopilotConfirmDeleteButton = 2131624214;
			
			public const int autopilotConfirmDeleteText = 2131624212;
			
			public const int autopilotConfirmDeleteTitle = 2131624210;
			
			public const int autopilotConfirmEmail = 2131624221;
			
			public const int autopilotConfirmEmailButton = 2131624224;
			
			public const int autopilotConfirmEmailText = 2131624223;
			
			public const int autopilotConfirmEmailTitle = 2131624222;
			
			public const int autopilotContinueButtons = 2131624202;
			
			public const int autopilotCurrentCampaign = 2131624167;
			
			public const int autopilotCurrentCampaignLayout = 2131624166;
			
			public const int autopilotCurrentFeed = 2131624151;
			
			public const int autopilotCurrentFeedLayout = 2131624150;
			
			public const int autopilotDay = 2131624128;
			
			public const int autopilotDeleteButton = 2131624206;
			
			public const int autopilotDeleteConfirm = 2131624216;
			
			public const int autopilotDeleteConfirmCancel = 2131624220;
			
			public const int autopilotDeleteConfirmConfirm = 2131624219;
			
			public const int autopilotDeleteConfirmDelete = 2131624939;
			
			public const int autopilotDeleteConfirmText = 2131624218;
			
			public const int autopilotDeleteConfirmTitle = 2131624217;
			
			public const int autopilotDomainEntry = 2131624190;
			
			public const int autopilotDomainEntryButton = 2131624191;
			
			public const int autopilotDomainEntryLayout = 2131624189;
			
			public const int autopilotDomainEntryTitle = 2131624940;
			
			public const int autopilotDomainFilter = 2131624187;
			
			public const int autopilotDomainTitle = 2131624188;
			
			public const int autopilotDomainsLayout = 2131624192;
			
			public const int autopilotEasyKeywordEntryButton = 2131624122;
			
			public const int autopilotEasySearchAllBox = 2131624116;
			
			public const int autopilotEasySearchAnyBox = 2131624119;
			
			public const int autopilotEasySearchButtonLayout = 2131624121;
			
			public const int autopilotEasySearchHashtagsBox = 2131624117;
			
			public const int autopilotEasySearchLayout = 2131624115;
			
			public const int autopilotEasySearchNoneBox = 2131624120;
			
			public const int autopilotEasySearchPhraseBox = 2131624118;
			
			public const int autopilotEasySearchToggle = 2131624114;
			
			public const int autopilotEditHashtagCancelButton = 2131624941;
			
			public const int autopilotEditHashtagCloseButton = 2131624942;
			
			public const int autopilotEditHashtagDescriptionTitle = 2131624943;
			
			public const int autopilotEditHashtagGroupTitle = 2131624944;
			
			public const int autopilotEditHashtagNextButton = 2131624945;
			
			public const int autopilotEditHashtagSaveButton = 2131624946;
			
			public const int autopilotEditHashtagText = 2131624947;
			
			public const int autopilotEditHashtagTitle = 2131624948;
			
			public const int autopilotEmail = 2131624170;
			
			public const int autopilotEmailConfirmButton = 2131624949;
			
			public const int autopilotEmailConfirmText = 2131624950;
			
			public const int autopilotEmailConfirmTitle = 2131624951;
			
			public const int autopilotEmailScheduleLayout = 2131624169;
			
			public const int autopilotEmail_0 = 2131624180;
			
			public const int autopilotEmail_1 = 2131624173;
			
			public const int autopilotEmail_2 = 2131624174;
			
			public const int autopilotEmail_3 = 2131624175;
			
			public const int autopilotEmail_4 = 2131624176;
			
			public const int autopilotEmail_5 = 2131624177;
			
			public const int autopilotEmail_6 = 2131624179;
			
			public const int autopilotError = 2131624203;
			
			public const int autopilotErrorSlide = 2131624096;
			
			public const int autopilotFeedAdd = 2131624146;
			
			public const int autopilotFeedButton = 2131624149;
			
			public const int autopilotFeedFilter = 2131624158;
			
			public const int autopilotFeedFilterText = 2131624157;
			
			public const int autopilotFeedLabel = 2131624145;
			
			public const int autopilotFeedLayout = 2131624144;
			
			public const int autopilotFeedPicker = 2131624152;
			
			public const int autopilotFeedText = 2131624148;
			
			public const int autopilotFeedTextLayout = 2131624147;
			
			public const int autopilotForm = 2131624102;
			
			public const int autopilotFormLayout1 = 2131624104;
			
			public const int autopilotFri = 2131624952;
			
			public const int autopilotHashtagAssign = 2131624235;
			
			public const int autopilotHashtagAssignButtons = 2131624244;
			
			public const int autopilotHashtagAssignCancel = 2131624246;
			
			public const int autopilotHashtagAssignConfirm = 2131624245;
			
			public const int autopilotHashtagAssignScroll = 2131624237;
			
			public const int autopilotHashtagAssignTable = 2131624238;
			
			public const int autopilotHashtagAssignTitle = 2131624236;
			
			public const int autopilotHashtagAssignVariable = 2131624239;
			
			public const int autopilotHashtagAssignVariable1 = 2131624241;
			
			public const int autopilotHashtagAssignVariable2 = 2131624243;
			
			public const int autopilotHashtagAssignVariableCount = 2131624242;
			
			public const int autopilotHashtagEntryLayout = 2131624198;
			
			public const int autopilotHashtagSearch = 2131624229;
			
			public const int autopilotHashtagSearchButtons = 2131624232;
			
			public const int autopilotHashtagSearchCancelButton = 2131624234;
			
			public const int autopilotHashtagSearchPicker = 2131624231;
			
			public const int autopilotHashtagSearchTermButton = 2131624233;
			
			public const int autopilotHashtagSearchTitle = 2131624230;
			
			public const int autopilotHashtags = 2131624193;
			
			public const int autopilotHashtagsAddButton = 2131624200;
			
			public const int autopilotHashtagsEntry = 2131624199;
			
			public const int autopilotHashtagsLayout = 2131624197;
			
			public const int autopilotHashtagsList = 2131624201;
			
			public const int autopilotHashtagsTitle = 2131624195;
			
			public const int autopilotHashtagsTitleLayout = 2131624194;
			
			public const int autopilotHashtagsToggle = 2131624196;
			
			public const int autopilotHour = 2131624129;
			
			public const int autopilotInner = 2131624097;
			
			public const int autopilotKeywordBackButton = 2131624228;
			
			public const int autopilotKeywordEntry = 2131624112;
			
			public const int autopilotKeywordEntryButton = 2131624113;
			
			public const int autopilotKeywordPicker = 2131624225;
			
			public const int autopilotKeywordPickerLayout = 2131624227;
			
			public const int autopilotKeywordPickerScroll = 2131624226;
			
			public const int autopilotKeywordsLayout = 2131624125;
			
			public const int autopilotLine2 = 2131624124;
			
			public const int autopilotLine3 = 2131624126;
			
			public const int autopilotLine4 = 2131624132;
			
			public const int autopilotLine5 = 2131624171;
			
			public const int autopilotLogo = 2131624099;
			
			public const int autopilotMon = 2131624953;
			
			public const int autopilotNoExit = 2131624954;
			
			public const int autopilotOuter = 2131624090;
			
			public const int autopilotRSSDetails = 2131624143;
			
			public const int autopilotRSSUrl = 2131624155;
			
			public const int autopilotRSSUrlLabel = 2131624154;
			
			public const int autopilotRecommendButton = 2131624108;
			
			public const int autopilotRecommendedButtonPlus = 2131624110;
			
			public const int autopilotRecommendedButtonText = 2131624109;
			
			public const int autopilotSave = 2131624955;
			
			public const int autopilotSaveButton = 2131624205;
			
			public const int autopilotScheduleEntryButton = 2131624130;
			
			public const int autopilotScheduleFeedFilterLayout = 2131624156;
			
			public const int autopilotScheduleLayout = 2131624127;
			
			public const int autopilotScheduleLayout2 = 2131624131;
			
			public const int autopilotScrollView = 2131624103;
			
			public const int autopilotService = 2131624134;
			
			public const int autopilotSlide = 2131624091;
			
			public const int autopilotSlideButtonBar = 2131624093;
			
			public const int autopilotSlideDontShow = 2131624094;
			
			public const int autopilotSlideNextButton = 2131624095;
			
			public const int autopilotSlideWebView = 2131624092;
			
			public const int autopilotSun = 2131624956;
			
			public const int autopilotTextEntry = 2131624957;
			
			public const int autopilotThu = 2131624958;
			
			public const int autopilotTitle = 2131624106;
			
			public const int autopilotTitle2Layout = 2131624100;
			
			public const int autopilotTitle2Text = 2131624101;
			
			public const int autopilotTitleEntryIcon = 2131624107;
			
			public const int autopilotTitleEntryLayout = 2131624105;
			
			public const int autopilotTitleLayout = 2131624098;
			
			public const int autopilotTue = 2131624959;
			
			public const int autopilotWPCategoryAdd = 2131624139;
			
			public const int autopilotWPCategoryLabel = 2131624136;
			
			public const int autopilotWPCategoryLayout = 2131624140;
			
			public const int autopilotWPCategoryPicker = 2131624138;
			
			public const int autopilotWPCategoryPickerLayout = 2131624137;
			
			public const int autopilotWPDetails = 2131624135;
			
			public const int autopilotWPUserLabel = 2131624141;
			
			public const int autopilotWPUserPicker = 2131624142;
			
			public const int autopilotWed = 2131624960;
			
			public const int autopilot_add_hashtag_to = 2131624961;
			
			public const int autopilot_add_tag = 2131624962;
			
			public const int autopilot_bottom_layout = 2131624963;
			
			public const int autopilot_buffer_source_pool = 2131624964;
			
			public const int autopilot_categories_list = 2131624965;
			
			public const int autopilot_category_picker = 2131624966;
			
			public const int autopilot_detail_body = 2131624967;
			
			public const int autopilot_detail_destinations = 2131624968;
			
			public const int autopilot_detail_status = 2131624969;
			
			public const int autopilot_detail_status_heading = 2131624970;
			
			public const int autopilot_edit_hashtags = 2131624971;
			
			public const int autopilot_edit_hashtags_title = 2131624972;
			
			public const int autopilot_edit_hashtags_variables_count = 2131624973;
			
			public const int autopilot_edit_hashtags_variables_title = 2131624974;
			
			public const int autopilot_feed_video = 2131624975;
			
			public const int autopilot_frequency_spinner = 2131624976;
			
			public const int autopilot_hashtag_layout = 2131624977;
			
			public const int autopilot_hashtags_list_scroll = 2131624978;
			
			public const int autopilot_hours_spinner = 2131624979;
			
			public const int autopilot_icon_container = 2131624980;
			
			public const int autopilot_launch_button_container = 2131624981;
			
			public const int autopilot_layout = 2131624982;
			
			public const int autopilot_post_types_settings = 2131624983;
			
			public const int autopilot_public_default_settings = 2131624984;
			
			public const int autopilot_spredfast_company = 2131624985;
			
			public const int autopilot_spredfast_initiative = 2131624986;
			
			public const int autopilot_spredfast_profile_avatar_img = 2131624987;
			
			public const int autopilot_spredfast_profile_checkbox = 2131624988;
			
			public const int autopilot_spredfast_profile_text = 2131624989;
			
			public const int autopilot_spredfast_profiles_layout = 2131624990;
			
			public const int autopilot_tools = 2131624991;
			
			public const int autopilot_topic_list = 2131624992;
			
			public const int autopilot_wordpress_settings = 2131624993;
			
			public const int back_arrow = 2131624908;
			
			public const int beginning = 2131623997;
			
			public const int billingFragment1 = 2131624994;
			
			public const int billingPage1 = 2131624250;
			
			public const int billingPage2 = 2131624251;
			
			public const int billingPageBottom = 2131624265;
			
			public const int billingPageChecklist = 2131624262;
			
			public const int billingPageContent = 2131624256;
			
			public const int billingPageDone = 2131624266;
			
			public const int billingPageInner = 2131624252;
			
			public const int billingPageLogo = 2131624254;
			
			public const int billingPageRule = 2131624259;
			
			public const int billingPageTitle = 2131624253;
			
			public const int billing_close = 2131624995;
			
			public const int billing_fragment = 2131624355;
			
			public const int billing_fragment_container = 2131624354;
			
			public const int billing_fragment_layout = 2131624996;
			
			public const int billing_page_bottom_button = 2131624997;
			
			public const int billing_page_button_label = 2131624998;
			
			public const int billing_page_content_title = 2131624999;
			
			public const int billing_page_feature = 2131625000;
			
			public const int billing_page_features = 2131625001;
			
			public const int billing_page_subtitle = 2131625002;
			
			public const int billing_page_top_button = 2131625003;
			
			public const int billing_window_wrapper = 2131625004;
			
			public const int blocking = 2131624036;
			
			public const int bottom = 2131624011;
			
			public const int bottom_text = 2131624285;
			
			public const int btn_goto_next_video = 2131625005;
			
			public const int btn_goto_prev_video = 2131625006;
			
			public const int bufferProfileAvatar = 2131624270;
			
			public const int bufferProfileCheckbox = 2131625007;
			
			public const int bufferProfileImage = 2131625008;
			
			public const int bufferProfileLayout = 2131624267;
			
			public const int bufferProfileName = 2131624269;
			
			public const int bufferProfileSwitch = 2131624268;
			
			public const int buffer_profiles = 2131625009;
			
			public const int bulkEditScheduleAdd = 2131624684;
			
			public const int bulkEditScheduleDayButton = 2131624275;
			
			public const int bulkEditScheduleDayPosts = 2131624273;
			
			public const int bulkEditScheduleDayText = 2131624272;
			
			public const int bulkEditScheduleDelete = 2131624279;
			
			public const int bulkEditScheduleHour = 2131624276;
			
			public const int bulkEditScheduleMinute = 2131624278;
			
			public const int bulk_edit_panel = 2131625010;
			
			public const int bulk_open_button = 2131624332;
			
			public const int busy_layout = 2131624280;
			
			public const int busy_spinner = 2131624281;
			
			public const int buttonAdTarget = 2131624781;
			
			public const int buttonAutopilotRefreshCategories = 2131625011;
			
			public const int buttonAutopilotTextPostCampaignAdd = 2131625012;
			
			public const int buttonAutopilotTextPostFeedAdd = 2131625013;
			
			public const int buttonPanel = 2131624050;
			
			public const int buttonScreenFrame = 2131624357;
			
			public const int buttonVerificationReturnToRegistration = 2131624786;
			
			public const int buttonVerificationStartPlayer = 2131624787;
			
			public const int button_end_dom_mode = 2131624356;
			
			public const int button_label = 2131624263;
			
			public const int button_text = 2131624264;
			
			public const int buttons_autopilot_detail_record_list = 2131625014;
			
			public const int campaign_add_campaign_container = 2131625015;
			
			public const int campaign_buttons = 2131625016;
			
			public const int campaign_select_buttons = 2131625017;
			
			public const int campaign_selected = 2131625018;
			
			public const int cancel_action = 2131624818;
			
			public const int cancel_button = 2131624316;
			
			public const int carouselBackground = 2131624340;
			
			public const int carouselBackgroundBackground = 2131624342;
			
			public const int carouselButtonBarLayout = 2131624343;
			
			public const int carouselCircleLayout = 2131624353;
			
			public const int carouselCloseButton = 2131625019;
			
			public const int carouselGradiantBar = 2131624341;
			
			public const int carouselLayout = 2131624339;
			
			public const int carouselScrollContainer = 2131624352;
			
			public const int carouselScrollContainerContainer = 2131624351;
			
			public const int carousel_details = 2131625020;
			
			public const int carousel_dom_button = 2131624349;
			
			public const int carousel_edit_button = 2131624344;
			
			public const int carousel_image_deselect = 2131625021;
			
			public const int carousel_image_view = 2131625022;
			
			public const int carousel_mute_button = 2131624348;
			
			public const int carousel_options_button = 2131624347;
			
			public const int carousel_search_button = 2131624346;
			
			public const int carousel_share_button = 2131624350;
			
			public const int carousel_title = 2131625023;
			
			public const int carousel_x_button = 2131624345;
			
			public const int center = 2131624018;
			
			public const int center_horizontal = 2131624019;
			
			public const int center_vertical = 2131624020;
			
			public const int checkbox = 2131624066;
			
			public const int chronometer = 2131624826;
			
			public const int circleNavigator = 2131625024;
			
			public const int clear_button = 2131624315;
			
			public const int clear_layout = 2131624314;
			
			public const int clip_horizontal = 2131624027;
			
			public const int clip_vertical = 2131624028;
			
			public const int collapseActionView = 2131624007;
			
			public const int confirm_delete = 2131625025;
			
			public const int confirm_delete_label = 2131625026;
			
			public const int connectslide = 2131625027;
			
			public const int container = 2131624288;
			
			public const int content = 2131624261;
			
			public const int contentPanel = 2131624053;
			
			public const int content_title = 2131624260;
			
			public const int continueButtons = 2131624882;
			
			public const int coordinator = 2131624289;
			
			public const int countryError = 2131624377;
			
			public const int countrySpinner = 2131624376;
			
			public const int countrySpinnerText = 2131624375;
			
			public const int create_autopilotScroll = 2131625028;
			
			public const int create_prompt_1 = 2131624444;
			
			public const int create_prompt_2 = 2131624445;
			
			public const int create_stream_button = 2131624442;
			
			public const int create_stream_description_text = 2131624447;
			
			public const int create_stream_finish_button = 2131624449;
			
			public const int create_stream_title_text = 2131624446;
			
			public const int curtain = 2131624338;
			
			public const int curtainView = 2131625029;
			
			public const int custom = 2131624060;
			
			public const int customPanel = 2131624059;
			
			public const int dark = 2131623978;
			
			public const int decor_content_parent = 2131624073;
			
			public const int default_activity_button = 2131624047;
			
			public const int design_bottom_sheet = 2131624291;
			
			public const int design_menu_item_action_area = 2131624298;
			
			public const int design_menu_item_action_area_stub = 2131624297;
			
			public const int design_menu_item_text = 2131624296;
			
			public const int design_navigation_view = 2131624295;
			
			public const int disableHome = 2131623983;
			
			public const int dontShow = 2131625030;
			
			public const int easy_search_enable = 2131625031;
			
			public const int easy_search_undo = 2131625032;
			
			public const int easy_searchbox = 2131625033;
			
			public const int editAutopilotAdvancedEasyLink = 2131625034;
			
			public const int editAutopilotEasyAdvancedLink = 2131625035;
			
			public const int editAutopilotKeywordsBackButton = 2131625036;
			
			public const int edit_open_button = 2131624330;
			
			public const int edit_query = 2131624077;
			
			public const int edittextAutopilotEasySearchAll = 2131625037;
			
			public const int edittextAutopilotEasySearchAny = 2131625038;
			
			public const int edittextAutopilotEasySearchHashtags = 2131625039;
			
			public const int edittextAutopilotEasySearchNone = 2131625040;
			
			public const int edittextAutopilotEasySearchPhrase = 2131625041;
			
			public const int emailAddressText = 2131624367;
			
			public const int emailEditText = 2131625042;
			
			public const int emailError = 2131624368;
			
			public const int emailSentLabel = 2131624782;
			
			public const int email_check = 2131624310;
			
			public const int email_check_text = 2131624394;
			
			public const int end = 2131623998;
			
			public const int end_padder = 2131624832;
			
			public const int enterAlways = 2131624013;
			
			public const int enterAlwaysCollapsed = 2131624014;
			
			public const int enterVerificationCodeLabel = 2131624783;
			
			public const int exitUntilCollapsed = 2131624015;
			
			public const int expand_activities_button = 2131624045;
			
			public const int expanded_menu = 2131624065;
			
			public const int featuresLayout = 2131625043;
			
			public const int feed_add_feed_container = 2131625044;
			
			public const int feed_button_feed = 2131625045;
			
			public const int feed_buttons = 2131625046;
			
			public const int feed_delete = 2131625047;
			
			public const int feed_edit_button = 2131625048;
			
			public const int feed_position = 2131625049;
			
			public const int feed_select_buttons = 2131625050;
			
			public const int feed_selected = 2131625051;
			
			public const int feed_video_only = 2131625052;
			
			public const int fill = 2131624029;
			
			public const int fill_horizontal = 2131624030;
			
			public const int fill_vertical = 2131624021;
			
			public const int @fixed = 2131624033;
			
			public const int footNote = 2131625053;
			
			public const int footnote_onAgree = 2131625054;
			
			public const int forever = 2131624037;
			
			public const int forgotPasswordButton = 2131624372;
			
			public const int freeAccountButton = 2131624378;
			
			public const int ghost_view = 2131623946;
			
			public const int hamburger_open_button = 2131625055;
			
			public const int holder = 2131625056;
			
			public const int home = 2131623941;
			
			public const int homeAsUp = 2131623984;
			
			public const int home_button = 2131624441;
			
			public const int icon = 2131624049;
			
			public const int icon_8_2 = 2131624413;
			
			public const int icon_8_3 = 2131624416;
			
			public const int icon_8_4 = 2131624419;
			
			public const int icon_8_5 = 2131624422;
			
			public const int icon_group = 2131624831;
			
			public const int icon_only = 2131623974;
			
			public const int ifRoom = 2131624008;
			
			public const int image = 2131624046;
			
			public const int imageButtonDownPanelTab = 2131625057;
			
			public const int imageButtonUpPanelTab = 2131625058;
			
			public const int imageView1 = 2131624436;
			
			public const int imgBntCloseWebView = 2131625059;
			
			public const int index = 2131625060;
			
			public const int info = 2131624827;
			
			public const int introLayout = 2131625061;
			
			public const int italic = 2131624038;
			
			public const int item_index = 2131625062;
			
			public const int item_touch_helper_previous_elevation = 2131623936;
			
			public const int keyword_hidden_container = 2131625063;
			
			public const int keyword_list = 2131625064;
			
			public const int keyword_text = 2131625065;
			
			public const int largeLabel = 2131624287;
			
			public const int layoutOptions = 2131624302;
			
			public const int layoutOptionsPage = 2131624303;
			
			public const int layoutOverlay = 2131624321;
			
			public const int layoutPlayer = 2131624319;
			
			public const int layoutUiState2 = 2131624771;
			
			public const int layoutUiStateAd = 2131624776;
			
			public const int layoutWebView = 2131624320;
			
			public const int layout_message_screen = 2131624300;
			
			public const int layout_node_billing = 2131625066;
			
			public const int lbl_edit_bulk_live_notice = 2131625067;
			
			public const int left = 2131624022;
			
			public const int licenceLine1 = 2131625068;
			
			public const int licenceLine2 = 2131625069;
			
			public const int licenceLine3 = 2131625070;
			
			public const int licenceLine4 = 2131625071;
			
			public const int licenceTitle = 2131625072;
			
			public const int license_X1 = 2131625073;
			
			public const int license_X2 = 2131625074;
			
			public const int license_check = 2131624311;
			
			public const int license_check_text = 2131624397;
			
			public const int light = 2131623979;
			
			public const int line1 = 2131623959;
			
			public const int line3 = 2131623960;
			
			public const int linearLayout1 = 2131624274;
			
			public const int linearLayout10 = 2131624240;
			
			public const int linearLayout2 = 2131624408;
			
			public const int linearLayout3 = 2131624675;
			
			public const int linearLayout4 = 2131624133;
			
			public const int linearLayout5 = 2131624172;
			
			public const int linearLayout6 = 2131624178;
			
			public const int linearLayout7 = 2131624153;
			
			public const int linearLayout8 = 2131624209;
			
			public const int linearLayout8_1 = 2131624409;
			
			public const int linearLayout8_2 = 2131624412;
			
			public const int linearLayout8_3 = 2131624415;
			
			public const int linearLayout8_4 = 2131624418;
			
			public const int linearLayout8_5 = 2131624421;
			
			public const int linearLayout9 = 2131624211;
			
			public const int linearLayoutAutopilotForm = 2131625075;
			
			public const int linearLayoutAutopilotRecommend = 2131625076;
			
			public const int linearLayoutAutopilotTextPostsCampaignCurrent = 2131625077;
			
			public const int linearLayoutAutopilotTextPostsFeedCurrent = 2131625078;
			
			public const int linearLayoutSearchButtonLayout = 2131624482;
			
			public const int linearLayoutSortButtonLayout = 2131624489;
			
			public const int linearLayoutSortLayout = 2131624487;
			
			public const int linearlayoutAutopilotAdvancedSearch = 2131625079;
			
			public const int linearlayoutAutopilotEasySearch = 2131625080;
			
			public const int linearlayoutAutopilotEmptyState = 2131625081;
			
			public const int linearlayoutAutopilotHome = 2131625082;
			
			public const int linearlayoutAutopilotInner = 2131625083;
			
			public const int linearlayoutAutopilotList = 2131625084;
			
			public const int linearlayoutAutopilotOuter = 2131625085;
			
			public const int linearlayoutAutopilotSubmit = 2131625086;
			
			public const int linearlayoutAutopilotTextPostCampaignText = 2131625087;
			
			public const int linearlayoutAutopilotTextPostFeedText = 2131625088;
			
			public const int linearlayoutAutopilotTextPostsCampaignList = 2131625089;
			
			public const int linearlayoutAutopilotTextPostsFeedList = 2131625090;
			
			public const int linearlayoutOrBuilderHome = 2131625091;
			
			public const int link_share_textbox = 2131625092;
			
			public const int listItemDelete = 2131625093;
			
			public const int listItemEditButton = 2131625094;
			
			public const int listItemText = 2131625095;
			
			public const int listMode = 2131623980;
			
			public const int listVert = 2131625096;
			
			public const int list_item = 2131624048;
			
			public const int listview_item_title = 2131625097;
			
			public const int loginConfirmForm = 2131625098;
			
			public const int loginEntryForm = 2131625099;
			
			public const int ltr = 2131624039;
			
			public const int main_layout = 2131624440;
			
			public const int main_title = 2131625100;
			
			public const int masked = 2131624907;
			
			public const int media_actions = 2131624820;
			
			public const int menu_open_button = 2131624326;
			
			public const int message = 2131624850;
			
			public const int middle = 2131623999;
			
			public const int mini = 2131624032;
			
			public const int mondo_share_layout = 2131624439;
			
			public const int mr_art = 2131624800;
			
			public const int mr_chooser_list = 2131624789;
			
			public const int mr_chooser_route_desc = 2131624792;
			
			public const int mr_chooser_route_icon = 2131624790;
			
			public const int mr_chooser_route_name = 2131624791;
			
			public const int mr_chooser_title = 2131624788;
			
			public const int mr_close = 2131624797;
			
			public const int mr_control_divider = 2131624803;
			
			public const int mr_control_playback_ctrl = 2131624809;
			
			public const int mr_control_subtitle = 2131624812;
			
			public const int mr_control_title = 2131624811;
			
			public const int mr_control_title_container = 2131624810;
			
			public const int mr_custom_control = 2131624798;
			
			public const int mr_default_control = 2131624799;
			
			public const int mr_dialog_area = 2131624794;
			
			public const int mr_expandable_area = 2131624793;
			
			public const int mr_group_expand_collapse = 2131624813;
			
			public const int mr_media_main_control = 2131624801;
			
			public const int mr_name = 2131624796;
			
			public const int mr_playback_control = 2131624802;
			
			public const int mr_title_bar = 2131624795;
			
			public const int mr_volume_control = 2131624804;
			
			public const int mr_volume_group_list = 2131624805;
			
			public const int mr_volume_item_icon = 2131624807;
			
			public const int mr_volume_slider = 2131624808;
			
			public const int multiply = 2131623990;
			
			public const int my_streams_button = 2131624450;
			
			public const int myid = 2131625101;
			
			public const int navagate_next_button = 2131624337;
			
			public const int navagate_prev_button = 2131624336;
			
			public const int navigate_open_buttons = 2131624324;
			
			public const int navigate_open_buttons_inner = 2131624325;
			
			public const int navigation_header_container = 2131624294;
			
			public const int networks_button = 2131625102;
			
			public const int never = 2131624009;
			
			public const int none = 2131623973;
			
			public const int normal = 2131623981;
			
			public const int normal_search = 2131625103;
			
			public const int notification_background = 2131624829;
			
			public const int notification_check = 2131624309;
			
			public const int notification_check_text = 2131624392;
			
			public const int notification_main_column = 2131624823;
			
			public const int notification_main_column_container = 2131624822;
			
			public const int notification_suggetions = 2131625104;
			
			public const int notification_toggle_bg = 2131625105;
			
			public const int object_selected = 2131624283;
			
			public const int opt_accept_checkbox = 2131625106;
			
			public const int opt_caption_text = 2131625107;
			
			public const int opt_continue_button = 2131625108;
			
			public const int opt_emails_caption = 2131625109;
			
			public const int opt_emails_checkbox = 2131625110;
			
			public const int opt_incomplete_caption1 = 2131625111;
			
			public const int opt_incomplete_checkbox = 2131625112;
			
			public const int opt_license_caption = 2131625113;
			
			public const int opt_license_checkbox_error = 2131625114;
			
			public const int opt_license_text = 2131625115;
			
			public const int opt_nopurchase_caption = 2131625116;
			
			public const int opt_nopurchase_checkbox = 2131625117;
			
			public const int opt_notifications_caption = 2131625118;
			
			public const int opt_notifications_checkbox = 2131625119;
			
			public const int optionEmail = 2131624393;
			
			public const int optionLicense = 2131624396;
			
			public const int optionLicenseError = 2131624312;
			
			public const int optionNotification = 2131624391;
			
			public const int optionRoaming = 2131624389;
			
			public const int optionWifi = 2131624387;
			
			public const int optionsContinueButton = 2131624399;
			
			public const int optionsScrollView = 2131624385;
			
			public const int options_change_email_box = 2131625120;
			
			public const int options_change_email_matte_layout = 2131625121;
			
			public const int options_exclude_domains_layout = 2131625122;
			
			public const int options_exclude_results_list = 2131625123;
			
			public const int options_excluded_domain_entry = 2131625124;
			
			public const int paddingLayout = 2131625125;
			
			public const int pageButton = 2131625126;
			
			public const int pageButtonLabel = 2131625127;
			
			public const int pageContact = 2131625128;
			
			public const int pageContent = 2131625129;
			
			public const int pageContentTitle = 2131625130;
			
			public const int pageFeature = 2131625131;
			
			public const int pageFootnote = 2131625132;
			
			public const int pageLicenceDetails = 2131625133;
			
			public const int pageSubtitle = 2131625134;
			
			public const int pageTitle = 2131625135;
			
			public const int parallax = 2131624025;
			
			public const int parentPanel = 2131624052;
			
			public const int parent_matrix = 2131623947;
			
			public const int passwordEditText = 2131625136;
			
			public const int passwordError = 2131624371;
			
			public const int passwordText = 2131624369;
			
			public const int pin = 2131624026;
			
			public const int playlist_scroll_container = 2131625137;
			
			public const int popupAdvancedSearch = 2131624514;
			
			public const int popupAutopilots = 2131624516;
			
			public const int popupClose = 2131624522;
			
			public const int popupEasySearch = 2131624515;
			
			public const int popupFavorites = 2131624518;
			
			public const int popupHistory = 2131624519;
			
			public const int popupLayout = 2131624513;
			
			public const int popupOptions = 2131624521;
			
			public const int popupSaved = 2131624520;
			
			public const int popupTrending = 2131624517;
			
			public const int popup_content = 2131624335;
			
			public const int popup_pointer = 2131624333;
			
			public const int popup_pointer_2 = 2131624334;
			
			public const int position = 2131625138;
			
			public const int proLogo = 2131624431;
			
			public const int proLogo8 = 2131624405;
			
			public const int progress_circular = 2131623942;
			
			public const int progress_horizontal = 2131623943;
			
			public const int radio = 2131624068;
			
			public const int rating_spinner = 2131624448;
			
			public const int regAgreeLayout = 2131625139;
			
			public const int regLogo = 2131625140;
			
			public const int regOptionLicenseFull = 2131624395;
			
			public const int regResult = 2131625141;
			
			public const int regTopicLayout = 2131625142;
			
			public const int reg_option_license_error = 2131624398;
			
			public const int registrationPage1 = 2131624358;
			
			public const int registrationPage2 = 2131624359;
			
			public const int registrationPage3 = 2131624360;
			
			public const int registrationPage3Content = 2131624364;
			
			public const int registrationPage3Inner = 2131624361;
			
			public const int registrationPage3Layout1 = 2131624366;
			
			public const int registrationPage3Layout2 = 2131624370;
			
			public const int registrationPage3Layout3 = 2131624373;
			
			public const int registrationPage3Layout6 = 2131624374;
			
			public const int registrationPage3Line1 = 2131624365;
			
			public const int registrationPage3Logo = 2131624363;
			
			public const int registrationPage3Title = 2131624362;
			
			public const int registrationPage4 = 2131624379;
			
			public const int registrationPage4Content = 2131624383;
			
			public const int registrationPage4Inner = 2131624380;
			
			public const int registrationPage4Layout1 = 2131624386;
			
			public const int registrationPage4Line1 = 2131624384;
			
			public const int registrationPage4Logo = 2131624382;
			
			public const int registrationPage4Title = 2131624381;
			
			public const int registrationPage5 = 2131624400;
			
			public const int registrationPage6 = 2131624401;
			
			public const int registrationPage7 = 2131624402;
			
			public const int registrationPage8 = 2131624403;
			
			public const int registrationPageBottom = 2131624423;
			
			public const int registrationPageChecklist = 2131624438;
			
			public const int registrationPageChecklistCheck = 2131624426;
			
			public const int registrationPageChecklistLine = 2131624425;
			
			public const int registrationPageChecklistText = 2131624427;
			
			public const int registrationPageContent = 2131624432;
			
			public const int registrationPageContent8 = 2131624407;
			
			public const int registrationPageDone = 2131624424;
			
			public const int registrationPageEmailLayout = 2131624434;
			
			public const int registrationPageEmailText1 = 2131624435;
			
			public const int registrationPageEmailText2 = 2131624437;
			
			public const int registrationPageInner = 2131624428;
			
			public const int registrationPageLogo = 2131624430;
			
			public const int registrationPageRule = 2131624433;
			
			public const int registrationPageTitle = 2131624429;
			
			public const int registrationPageTitle8 = 2131624404;
			
			public const int relativeLayout1 = 2131624271;
			
			public const int right = 2131624023;
			
			public const int right_icon = 2131624828;
			
			public const int right_side = 2131624824;
			
			public const int roaming_check = 2131624308;
			
			public const int roaming_check_text = 2131624390;
			
			public const int row_label = 2131625143;
			
			public const int rtl = 2131624040;
			
			public const int save_button = 2131624317;
			
			public const int save_image_matrix = 2131623948;
			
			public const int save_non_transition_alpha = 2131623949;
			
			public const int save_scale_type = 2131623950;
			
			public const int schedule_day = 2131625144;
			
			public const int schedule_layout = 2131625145;
			
			public const int schedule_time = 2131625146;
			
			public const int screen = 2131623991;
			
			public const int scroll = 2131624016;
			
			public const int scrollIndicatorDown = 2131624058;
			
			public const int scrollIndicatorUp = 2131624054;
			
			public const int scrollView = 2131624055;
			
			public const int scrollView1 = 2131624255;
			
			public const int scrollView8 = 2131624406;
			
			public const int scrollable = 2131624034;
			
			public const int search = 2131625147;
			
			public const int searchBarClear = 2131625148;
			
			public const int searchEditLayout = 2131625149;
			
			public const int searchNotificationObject = 2131624835;
			
			public const int searchNotificationObjectButton = 2131624837;
			
			public const int searchNotificationObjectText = 2131624836;
			
			public const int search_badge = 2131624079;
			
			public const int search_bar = 2131624078;
			
			public const int search_bar_layout = 2131625150;
			
			public const int search_button = 2131624080;
			
			public const int search_close_btn = 2131624085;
			
			public const int search_edit_frame = 2131624081;
			
			public const int search_go_btn = 2131624087;
			
			public const int search_mag_icon = 2131624082;
			
			public const int search_open_button = 2131624328;
			
			public const int search_plate = 2131624083;
			
			public const int search_player_overlay = 2131625151;
			
			public const int search_player_search_results = 2131625152;
			
			public const int search_popup = 2131624838;
			
			public const int search_popup_button = 2131624846;
			
			public const int search_popup_checkbox = 2131624845;
			
			public const int search_popup_complex = 2131624844;
			
			public const int search_popup_detailed = 2131625153;
			
			public const int search_popup_examples = 2131625154;
			
			public const int search_popup_explanation = 2131625155;
			
			public const int search_popup_layout = 2131624840;
			
			public const int search_popup_learning1 = 2131624842;
			
			public const int search_popup_learning2 = 2131624843;
			
			public const int search_popup_scrollview = 2131624839;
			
			public const int search_popup_title = 2131624841;
			
			public const int search_searchbox = 2131625156;
			
			public const int search_src_text = 2131624084;
			
			public const int search_streams_button = 2131624453;
			
			public const int search_streams_layout = 2131624451;
			
			public const int search_streams_text = 2131624452;
			
			public const int search_terms_textview = 2131625157;
			
			public const int search_textfield = 2131625158;
			
			public const int search_textfield1 = 2131625159;
			
			public const int search_textfield2 = 2131625160;
			
			public const int search_textfield3 = 2131625161;
			
			public const int search_textfield4 = 2131625162;
			
			public const int search_textfield5 = 2131625163;
			
			public const int search_voice_btn = 2131624088;
			
			public const int secondary_searchbox = 2131625164;
			
			public const int select_dialog_listview = 2131624089;
			
			public const int setButton = 2131625165;
			
			public const int setContentText = 2131625166;
			
			public const int setContentTitle = 2131625167;
			
			public const int setFinePrint = 2131625168;
			
			public const int setLinks = 2131625169;
			
			public const int setText = 2131625170;
			
			public const int setTitle = 2131625171;
			
			public const int setlLinksLayout = 2131625172;
			
			public const int settingsslide = 2131625173;
			
			public const int shadowingUpCarousel = 2131625174;
			
			public const int shortcut = 2131624067;
			
			public const int showCustom = 2131623985;
			
			public const int showHome = 2131623986;
			
			public const int showTitle = 2131623987;
			
			public const int slideshow_trialLayout = 2131625175;
			
			public const int smallLabel = 2131624286;
			
			public const int snackbar_action = 2131624293;
			
			public const int snackbar_text = 2131624292;
			
			public const int snap = 2131624017;
			
			public const int spacer = 2131624051;
			
			public const int spinnerAutopilotAge = 2131625176;
			
			public const int spinnerAutopilotCategory = 2131625177;
			
			public const int spinnerItemButton = 2131624249;
			
			public const int spinnerItemDelete = 2131624248;
			
			public const int spinnerItemText = 2131624247;
			
			public const int spinner_hashtag_variable = 2131625178;
			
			public const int split_action_bar = 2131623944;
			
			public const int spredfast_account_index = 2131625179;
			
			public const int src_atop = 2131623992;
			
			public const int src_in = 2131623993;
			
			public const int src_over = 2131623994;
			
			public const int standard = 2131623975;
			
			public const int start = 2131624024;
			
			public const int state5PromptAnimation = 2131624323;
			
			public const int status_bar_latest_event_content = 2131624819;
			
			public const int step_end_layout = 2131625180;
			
			public const int stream_create_layout = 2131624443;
			
			public const int stream_display_layout = 2131624458;
			
			public const int submenuarrow = 2131624069;
			
			public const int submitCampaignAdd = 2131625181;
			
			public const int submitCampaignAddForm = 2131625182;
			
			public const int submitCampaignForm = 2131625183;
			
			public const int submitCampaignHeader = 2131625184;
			
			public const int submitCampaignList = 2131625185;
			
			public const int submitCampaignSelected = 2131625186;
			
			public const int submitCenter = 2131625187;
			
			public const int submitCenterForm = 2131625188;
			
			public const int submitFeedAdd = 2131625189;
			
			public const int submitFeedAddForm = 2131625190;
			
			public const int submitFeedFilter = 2131625191;
			
			public const int submitFeedForm = 2131625192;
			
			public const int submitFeedHeader = 2131625193;
			
			public const int submitFeedList = 2131625194;
			
			public const int submitFeedSelected = 2131625195;
			
			public const int submitLeftCenterForm = 2131625196;
			
			public const int submitPeriod = 2131625197;
			
			public const int submitProjectAdd = 2131625198;
			
			public const int submitProjectAddForm = 2131625199;
			
			public const int submitProjectForm = 2131625200;
			
			public const int submitProjectHeader = 2131625201;
			
			public const int submitProjectList = 2131625202;
			
			public const int submitProjectSelected = 2131625203;
			
			public const int submitPublishForm = 2131625204;
			
			public const int submitRightCenterForm = 2131625205;
			
			public const int submitRightCenterSelect = 2131625206;
			
			public const int submitScheduleList = 2131625207;
			
			public const int submitScheduleListHeader = 2131625208;
			
			public const int submitScheduleSelected = 2131625209;
			
			public const int submitTemplateForm = 2131625210;
			
			public const int submitWordpressForm = 2131625211;
			
			public const int submit_area = 2131624086;
			
			public const int subtitle = 2131624258;
			
			public const int tabMode = 2131623982;
			
			public const int tableRow1 = 2131624775;
			
			public const int tagCloudAdvancedSearchLayout = 2131624469;
			
			public const int tagCloudAlertAddButton = 2131624543;
			
			public const int tagCloudAlertAddLayout = 2131624541;
			
			public const int tagCloudAlertAddText = 2131624542;
			
			public const int tagCloudAlertObject = 2131624535;
			
			public const int tagCloudAlertObjectLabel1 = 2131624538;
			
			public const int tagCloudAlertObjectTitle = 2131624537;
			
			public const int tagCloudAlertObjectTitleLayout = 2131624536;
			
			public const int tagCloudAlertObjectTopicsLayout = 2131624540;
			
			public const int tagCloudAlertObjectTopicsScroll = 2131624539;
			
			public const int tagCloudAlertObjectsKeywordsLayout = 2131624545;
			
			public const int tagCloudAlertObjectsKeywordsScroll = 2131624544;
			
			public const int tagCloudAlertObjectsScheduleButton = 2131624551;
			
			public const int tagCloudAlertObjectsScheduleLabel = 2131624547;
			
			public const int tagCloudAlertObjectsScheduleLayout = 2131624546;
			
			public const int tagCloudAlertObjectsScheduleSchedule1 = 2131624549;
			
			public const int tagCloudAlertObjectsScheduleSchedule2 = 2131624550;
			
			public const int tagCloudAlertObjectsScheduleScheduleLayout = 2131624548;
			
			public const int tagCloudAlertSaveButton = 2131624554;
			
			public const int tagCloudAlerts = 2131624526;
			
			public const int tagCloudAlertsAlertLayout = 2131624534;
			
			public const int tagCloudAlertsAlertScrollView = 2131624533;
			
			public const int tagCloudAlertsBackButton = 2131624531;
			
			public const int tagCloudAlertsButton = 2131624508;
			
			public const int tagCloudAlertsButton2 = 2131624510;
			
			public const int tagCloudAlertsClearButton = 2131624553;
			
			public const int tagCloudAlertsContinueButton = 2131624532;
			
			public const int tagCloudAlertsFooterButtons = 2131624552;
			
			public const int tagCloudAlertsHeaderButtons = 2131624530;
			
			public const int tagCloudAlertsScrollLayout = 2131624527;
			
			public const int tagCloudAlertsTitle = 2131624529;
			
			public const int tagCloudAlertsTopBarLayout = 2131624528;
			
			public const int tagCloudAutopilotButton = 2131624511;
			
			public const int tagCloudAutopilots = 2131625212;
			
			public const int tagCloudChangeEmail = 2131625213;
			
			public const int tagCloudChangeEmailEdit = 2131625214;
			
			public const int tagCloudClickCatcher = 2131624524;
			
			public const int tagCloudDefaultSortName = 2131624488;
			
			public const int tagCloudEasyAdvancedSearchButton = 2131624484;
			
			public const int tagCloudEasyEasySearchButton = 2131624483;
			
			public const int tagCloudEasySaveSearchButton = 2131624485;
			
			public const int tagCloudEasySearchAllBox = 2131624472;
			
			public const int tagCloudEasySearchAnyBox = 2131624475;
			
			public const int tagCloudEasySearchHashtagsBox = 2131624473;
			
			public const int tagCloudEasySearchLayout = 2131624471;
			
			public const int tagCloudEasySearchNoneBox = 2131624476;
			
			public const int tagCloudEasySearchPhraseBox = 2131624474;
			
			public const int tagCloudEditApprovedButton = 2131624565;
			
			public const int tagCloudEditApprovedButtonCount = 2131624567;
			
			public const int tagCloudEditApprovedButtonLabel = 2131624566;
			
			public const int tagCloudEditAproveButton = 2131624770;
			
			public const int tagCloudEditBackButton = 2131624560;
			
			public const int tagCloudEditBackButton2 = 2131624561;
			
			public const int tagCloudEditButtonLayout = 2131624766;
			
			public const int tagCloudEditButtonOrderLayout = 2131624761;
			
			public const int tagCloudEditConfirmCancel = 2131624592;
			
			public const int tagCloudEditConfirmLayout = 2131624588;
			
			public const int tagCloudEditConfirmSubmit = 2131624591;
			
			public const int tagCloudEditConfirmSubmitService = 2131624590;
			
			public const int tagCloudEditConfirmText = 2131624589;
			
			public const int tagCloudEditCounter = 2131624768;
			
			public const int tagCloudEditDelete = 2131624581;
			
			public const int tagCloudEditDeleteConfirm = 2131624694;
			
			public const int tagCloudEditDeleteConfirmButtons = 2131624697;
			
			public const int tagCloudEditDeleteConfirmCancel = 2131624698;
			
			public const int tagCloudEditDeleteConfirmConfirm = 2131624699;
			
			public const int tagCloudEditDeleteConfirmPopup = 2131624695;
			
			public const int tagCloudEditDeleteConfirmText = 2131624696;
			
			public const int tagCloudEditDoneButton = 2131624585;
			
			public const int tagCloudEditEditLayout = 2131624576;
			
			public const int tagCloudEditEditLayoutInner = 2131624577;
			
			public const int tagCloudEditEntry = 2131624580;
			
			public const int tagCloudEditEntryCounter = 2131624582;
			
			public const int tagCloudEditFrame = 2131624568;
			
			public const int tagCloudEditHashtagList = 2131624587;
			
			public const int tagCloudEditHashtagScroll = 2131624586;
			
			public const int tagCloudEditHeaderButtons = 2131624559;
			
			public const int tagCloudEditInner = 2131624578;
			
			public const int tagCloudEditKeywords = 2131625215;
			
			public const int tagCloudEditLayout = 2131624572;
			
			public const int tagCloudEditObject = 2131624760;
			
			public const int tagCloudEditObjectBottomLayout = 2131624583;
			
			public const int tagCloudEditObjectDelete = 2131624767;
			
			public const int tagCloudEditObjectEntry = 2131624765;
			
			public const int tagCloudEditObjectEntryLayout = 2131624579;
			
			public const int tagCloudEditObjectLower = 2131624763;
			
			public const int tagCloudEditObjectRaise = 2131624762;
			
			public const int tagCloudEditObjectURL = 2131624769;
			
			public const int tagCloudEditOverlay = 2131624575;
			
			public const int tagCloudEditPage = 2131624555;
			
			public const int tagCloudEditPageInnerTop = 2131624558;
			
			public const int tagCloudEditPostSubmission = 2131624599;
			
			public const int tagCloudEditQueueButton = 2131624562;
			
			public const int tagCloudEditQueueButtonCount = 2131624564;
			
			public const int tagCloudEditQueueButtonLabel = 2131624563;
			
			public const int tagCloudEditScheduleDays = 2131624669;
			
			public const int tagCloudEditScheduleSenDel = 2131624693;
			
			public const int tagCloudEditScheduleSenOk = 2131624692;
			
			public const int tagCloudEditScheduleTimes = 2131624678;
			
			public const int tagCloudEditScrollInner = 2131624571;
			
			public const int tagCloudEditScrollView = 2131624570;
			
			public const int tagCloudEditSent = 2131624688;
			
			public const int tagCloudEditSentDesc = 2131624691;
			
			public const int tagCloudEditSentImage = 2131624690;
			
			public const int tagCloudEditSentTitle = 2131624689;
			
			public const int tagCloudEditServiceButtons = 2131624597;
			
			public const int tagCloudEditServiceCancel = 2131624598;
			
			public const int tagCloudEditServiceEntryLayout = 2131624701;
			
			public const int tagCloudEditServicePicker = 2131624593;
			
			public const int tagCloudEditServicePickerLayout = 2131624596;
			
			public const int tagCloudEditServicePickerScroll = 2131624595;
			
			public const int tagCloudEditServiceText = 2131624702;
			
			public const int tagCloudEditServiceTitle = 2131624594;
			
			public const int tagCloudEditStreamName = 2131624557;
			
			public const int tagCloudEditSubmitButton = 2131624574;
			
			public const int tagCloudEditSubmitLayout = 2131624573;
			
			public const int tagCloudEditTextLayout = 2131624764;
			
			public const int tagCloudEditTimesAddButton = 2131624683;
			
			public const int tagCloudEditTimesDays = 2131624680;
			
			public const int tagCloudEditTimesLayout = 2131624682;
			
			public const int tagCloudEditTimesScroll = 2131624681;
			
			public const int tagCloudEditTimesTitle = 2131624679;
			
			public const int tagCloudEditTweetDisplay = 2131624569;
			
			public const int tagCloudEditURL = 2131624584;
			
			public const int tagCloudExcludeDomainBox = 2131624478;
			
			public const int tagCloudExcludeDomainButton = 2131624479;
			
			public const int tagCloudExcludeLayout = 2131624477;
			
			public const int tagCloudExcludeList = 2131624481;
			
			public const int tagCloudExcludeScrollView = 2131624480;
			
			public const int tagCloudFavorites = 2131625216;
			
			public const int tagCloudFavoritesButton = 2131624506;
			
			public const int tagCloudFilterLayout = 2131624504;
			
			public const int tagCloudFilterLayout2 = 2131624509;
			
			public const int tagCloudFilterText = 2131625217;
			
			public const int tagCloudFrame = 2131625218;
			
			public const int tagCloudHistoryButton = 2131624507;
			
			public const int tagCloudHomeHistory = 2131625219;
			
			public const int tagCloudKeywords = 2131625220;
			
			public const int tagCloudLayout = 2131624465;
			
			public const int tagCloudLayout1 = 2131624466;
			
			public const int tagCloudLogoImage = 2131624305;
			
			public const int tagCloudOptionAutoPlay = 2131624715;
			
			public const int tagCloudOptionButton = 2131624467;
			
			public const int tagCloudOptionButtonLayout = 2131624726;
			
			public const int tagCloudOptionCancelButton = 2131624728;
			
			public const int tagCloudOptionChangeEmail = 2131624717;
			
			public const int tagCloudOptionChangeEmailBackButton = 2131624734;
			
			public const int tagCloudOptionChangeEmailButton = 2131624718;
			
			public const int tagCloudOptionChangeEmailLabel = 2131624719;
			
			public const int tagCloudOptionChangeEmailLayout = 2131624729;
			
			public const int tagCloudOptionChangeEmailSubmitButton = 2131624733;
			
			public const int tagCloudOptionChangeEmailText = 2131624732;
			
			public const int tagCloudOptionChangeEmailTitle = 2131624731;
			
			public const int tagCloudOptionClear = 2131624723;
			
			public const int tagCloudOptionClearHistoryButton = 2131624724;
			
			public const int tagCloudOptionClearHistoryText = 2131624725;
			
			public const int tagCloudOptionEmail = 2131624714;
			
			public const int tagCloudOptionJob = 2131624720;
			
			public const int tagCloudOptionJobButton = 2131624721;
			
			public const int tagCloudOptionJobText = 2131624722;
			
			public const int tagCloudOptionLayout = 2131624703;
			
			public const int tagCloudOptionNotifications = 2131624713;
			
			public const int tagCloudOptionOnlyPost = 2131624716;
			
			public const int tagCloudOptionRoaming = 2131624712;
			
			public const int tagCloudOptionSaveButton = 2131624727;
			
			public const int tagCloudOptionScrollInner = 2131624709;
			
			public const int tagCloudOptionScrollView = 2131624708;
			
			public const int tagCloudOptionTextLayout = 2131624710;
			
			public const int tagCloudOptionTitle = 2131624705;
			
			public const int tagCloudOptionTitleInner = 2131624704;
			
			public const int tagCloudOptionWifi = 2131624711;
			
			public const int tagCloudOptionsChangeEmailInner = 2131624730;
			
			public const int tagCloudOptionsInner = 2131624707;
			
			public const int tagCloudOptionsInnerFrame = 2131624706;
			
			public const int tagCloudPostSubmissionButtons = 2131624666;
			
			public const int tagCloudPostSubmissionCampaignAdd = 2131624637;
			
			public const int tagCloudPostSubmissionCampaignButton = 2131624640;
			
			public const int tagCloudPostSubmissionCampaignLabel = 2131624636;
			
			public const int tagCloudPostSubmissionCampaignText = 2131624639;
			
			public const int tagCloudPostSubmissionCampaignTextLayout = 2131624638;
			
			public const int tagCloudPostSubmissionCancel = 2131624668;
			
			public const int tagCloudPostSubmissionDate = 2131624651;
			
			public const int tagCloudPostSubmissionFeedAdd = 2131624615;
			
			public const int tagCloudPostSubmissionFeedButton = 2131624618;
			
			public const int tagCloudPostSubmissionFeedLabel = 2131624614;
			
			public const int tagCloudPostSubmissionFeedText = 2131624617;
			
			public const int tagCloudPostSubmissionFeedTextLayout = 2131624616;
			
			public const int tagCloudPostSubmissionLayout = 2131624601;
			
			public const int tagCloudPostSubmissionOptionalCheck = 2131624647;
			
			public const int tagCloudPostSubmissionOptionalLabel = 2131624646;
			
			public const int tagCloudPostSubmissionProjectAdd = 2131624605;
			
			public const int tagCloudPostSubmissionProjectButton = 2131624608;
			
			public const int tagCloudPostSubmissionProjectLabel = 2131624604;
			
			public const int tagCloudPostSubmissionProjectText = 2131624607;
			
			public const int tagCloudPostSubmissionProjectTextLayout = 2131624606;
			
			public const int tagCloudPostSubmissionScroll = 2131624600;
			
			public const int tagCloudPostSubmissionStartLabel = 2131624649;
			
			public const int tagCloudPostSubmissionSubmit = 2131624667;
			
			public const int tagCloudPostSubmissionTime = 2131624652;
			
			public const int tagCloudReadAloud = 2131625221;
			
			public const int tagCloudReadScreen = 2131625222;
			
			public const int tagCloudSaveSearchButtonLayout = 2131624499;
			
			public const int tagCloudSaveSearchCancel = 2131624501;
			
			public const int tagCloudSaveSearchLayout = 2131624494;
			
			public const int tagCloudSaveSearchName = 2131624498;
			
			public const int tagCloudSaveSearchPicker = 2131624497;
			
			public const int tagCloudSaveSearchSave = 2131624500;
			
			public const int tagCloudSaveSearchTitle = 2131624495;
			
			public const int tagCloudSaveSearchUpdateLabel = 2131624496;
			
			public const int tagCloudScheduleDaysButtons = 2131624673;
			
			public const int tagCloudScheduleDaysCancel = 2131624677;
			
			public const int tagCloudScheduleDaysEdit = 2131624674;
			
			public const int tagCloudScheduleDaysLayout = 2131624672;
			
			public const int tagCloudScheduleDaysSave = 2131624676;
			
			public const int tagCloudScheduleDaysScroll = 2131624671;
			
			public const int tagCloudScheduleDaysTitle = 2131624670;
			
			public const int tagCloudScheduleTimesButtons = 2131624685;
			
			public const int tagCloudScheduleTimesCancel = 2131624687;
			
			public const int tagCloudScheduleTimesSave = 2131624686;
			
			public const int tagCloudScrollViewLayout = 2131624512;
			
			public const int tagCloudSearch = 2131625223;
			
			public const int tagCloudSearchBox = 2131624470;
			
			public const int tagCloudSearchButton = 2131624486;
			
			public const int tagCloudSearchNot = 2131624740;
			
			public const int tagCloudSearchNotAdd = 2131624742;
			
			public const int tagCloudSearchNotAddButton = 2131624745;
			
			public const int tagCloudSearchNotAddSchedule = 2131624744;
			
			public const int tagCloudSearchNotAddText = 2131624743;
			
			public const int tagCloudSearchNotButtonLayout = 2131624748;
			
			public const int tagCloudSearchNotDone = 2131624749;
			
			public const int tagCloudSearchNotLayout = 2131624747;
			
			public const int tagCloudSearchNotPopup = 2131624735;
			
			public const int tagCloudSearchNotPopupButtons = 2131624737;
			
			public const int tagCloudSearchNotPopupNo = 2131624739;
			
			public const int tagCloudSearchNotPopupTitle = 2131624736;
			
			public const int tagCloudSearchNotPopupYes = 2131624738;
			
			public const int tagCloudSearchNotScroll = 2131624746;
			
			public const int tagCloudSearchNotTitle = 2131624741;
			
			public const int tagCloudSlide = 2131625224;
			
			public const int tagCloudSortOrderCheck = 2131624491;
			
			public const int tagCloudSortOrderName = 2131624490;
			
			public const int tagCloudSortPreviousCheck = 2131624493;
			
			public const int tagCloudSortPreviousName = 2131624492;
			
			public const int tagCloudStartDateSpinner = 2131625225;
			
			public const int tagCloudStartTimeSpinner = 2131625226;
			
			public const int tagCloudSubmissionAPI = 2131624660;
			
			public const int tagCloudSubmissionAPICompanyPicker = 2131624663;
			
			public const int tagCloudSubmissionAPIInitiativePicker = 2131624664;
			
			public const int tagCloudSubmissionAPILabel = 2131624662;
			
			public const int tagCloudSubmissionAPILayout = 2131624661;
			
			public const int tagCloudSubmissionAPIServicePicker = 2131624665;
			
			public const int tagCloudSubmissionCampaign = 2131624634;
			
			public const int tagCloudSubmissionCampaignLayout = 2131624635;
			
			public const int tagCloudSubmissionCampaignPicker = 2131624643;
			
			public const int tagCloudSubmissionCurrentCampaign = 2131624642;
			
			public const int tagCloudSubmissionCurrentCampaignLayout = 2131624641;
			
			public const int tagCloudSubmissionCurrentFeed = 2131624620;
			
			public const int tagCloudSubmissionCurrentFeedLayout = 2131624619;
			
			public const int tagCloudSubmissionCurrentProject = 2131624610;
			
			public const int tagCloudSubmissionCurrentProjectLayout = 2131624609;
			
			public const int tagCloudSubmissionCurrentSchedule = 2131624658;
			
			public const int tagCloudSubmissionFeed = 2131624612;
			
			public const int tagCloudSubmissionFeedLayout = 2131624613;
			
			public const int tagCloudSubmissionFeedPicker = 2131624621;
			
			public const int tagCloudSubmissionProject = 2131624602;
			
			public const int tagCloudSubmissionProjectLayout = 2131624603;
			
			public const int tagCloudSubmissionProjectPicker = 2131624611;
			
			public const int tagCloudSubmissionSchedule = 2131624653;
			
			public const int tagCloudSubmissionScheduleAdd = 2131624656;
			
			public const int tagCloudSubmissionScheduleLabel = 2131624655;
			
			public const int tagCloudSubmissionScheduleOptional = 2131624644;
			
			public const int tagCloudSubmissionScheduleOptionalLayout = 2131624645;
			
			public const int tagCloudSubmissionSchedulePicker = 2131624659;
			
			public const int tagCloudSubmissionScheduleSelectionLayout = 2131624657;
			
			public const int tagCloudSubmissionScheduleTitleLayout = 2131624654;
			
			public const int tagCloudSubmissionStart = 2131624648;
			
			public const int tagCloudSubmissionStartInner = 2131624650;
			
			public const int tagCloudSubmitUrl = 2131624750;
			
			public const int tagCloudSubmitUrlBody = 2131624753;
			
			public const int tagCloudSubmitUrlButtonLayout = 2131624757;
			
			public const int tagCloudSubmitUrlCancel = 2131624759;
			
			public const int tagCloudSubmitUrlDesc = 2131624754;
			
			public const int tagCloudSubmitUrlLayout = 2131624755;
			
			public const int tagCloudSubmitUrlSend = 2131624758;
			
			public const int tagCloudSubmitUrlText = 2131624756;
			
			public const int tagCloudSubmitUrlTitle = 2131624752;
			
			public const int tagCloudSubmitUrlTitleInner = 2131624751;
			
			public const int tagCloudTag0 = 2131624847;
			
			public const int tagCloudTagAlert = 2131625227;
			
			public const int tagCloudTagButton = 2131625228;
			
			public const int tagCloudTagCloudLayout = 2131624503;
			
			public const int tagCloudTagCloudTitle = 2131624502;
			
			public const int tagCloudTagStar = 2131624849;
			
			public const int tagCloudTagText = 2131624848;
			
			public const int tagCloudTopBarLayout = 2131624304;
			
			public const int tagCloudTopBarLayout2 = 2131624556;
			
			public const int tagCloudTopSectionLayout = 2131624468;
			
			public const int tagCloudTrending = 2131625229;
			
			public const int tagCloudTrendingButton = 2131624505;
			
			public const int tagCloudTweets = 2131625230;
			
			public const int tagCloudWPCategoryAdd = 2131624700;
			
			public const int tagCloudWPCategoryLabel = 2131624623;
			
			public const int tagCloudWPCategoryLayout = 2131624626;
			
			public const int tagCloudWPCategoryPicker = 2131624625;
			
			public const int tagCloudWPCategoryPickerLayout = 2131624624;
			
			public const int tagCloudWPDetails = 2131624622;
			
			public const int tagCloudWPLayout = 2131624523;
			
			public const int tagCloudWPStatusLabel = 2131624629;
			
			public const int tagCloudWPStatusPicker = 2131624630;
			
			public const int tagCloudWPUserLabel = 2131624627;
			
			public const int tagCloudWPUserPicker = 2131624628;
			
			public const int tagSubmissionFeedFilter = 2131624633;
			
			public const int tagSubmissionFeedFilterText = 2131624632;
			
			public const int tagSubmissionScheduleFeedFilterLayout = 2131624631;
			
			public const int tag_cloud_advanced_layout = 2131625231;
			
			public const int tag_cloud_container_layout = 2131625232;
			
			public const int tag_cloud_edit_bulk_submit = 2131625233;
			
			public const int tag_cloud_edit_bulk_url = 2131625234;
			
			public const int tag_cloud_edit_delete_buttons = 2131625235;
			
			public const int tag_cloud_edit_search = 2131625236;
			
			public const int tag_cloud_edit_submit = 2131625237;
			
			public const int tag_cloud_edit_submit_approved_count = 2131625238;
			
			public const int tag_cloud_edit_submit_comment = 2131625239;
			
			public const int tag_cloud_edit_submit_count = 2131625240;
			
			public const int tag_cloud_edit_toggle1 = 2131625241;
			
			public const int tag_cloud_edit_toggle1_tv = 2131625242;
			
			public const int tag_cloud_edit_toggle2 = 2131625243;
			
			public const int tag_cloud_edit_toggle2_tv = 2131625244;
			
			public const int tag_cloud_global_checkbox = 2131625245;
			
			public const int tag_cloud_hashtags_checkbox = 2131625246;
			
			public const int tag_cloud_scroll_container = 2131625247;
			
			public const int tag_cloud_search_all = 2131625248;
			
			public const int tag_cloud_search_any = 2131625249;
			
			public const int tag_cloud_search_hashtags = 2131625250;
			
			public const int tag_cloud_search_none = 2131625251;
			
			public const int tag_cloud_search_quotes = 2131625252;
			
			public const int tag_preview_tv = 2131625253;
			
			public const int tag_transition_group = 2131623961;
			
			public const int template_confirmed_email = 2131625254;
			
			public const int text = 2131623962;
			
			public const int text2 = 2131623963;
			
			public const int textAnimCaption = 2131624282;
			
			public const int textSpacerNoButtons = 2131624057;
			
			public const int textSpacerNoTitle = 2131624056;
			
			public const int textView1 = 2131624277;
			
			public const int textView2 = 2131624306;
			
			public const int textViewAdCap = 2131624779;
			
			public const int textViewAdCountdown = 2131624780;
			
			public const int textViewAdRootUrl = 2131624777;
			
			public const int textViewAdTitle = 2131624778;
			
			public const int textViewAutopilotEasySearchSubmit = 2131625255;
			
			public const int textViewMediaAge = 2131624774;
			
			public const int textViewMediaTitle = 2131624773;
			
			public const int textViewRootUrl = 2131624772;
			
			public const int text_input_password_toggle = 2131624299;
			
			public const int text_message = 2131624301;
			
			public const int textinput_counter = 2131623956;
			
			public const int textinput_error = 2131623957;
			
			public const int textviewAutopilotAdvancedInfo = 2131625256;
			
			public const int textviewAutopilotAdvancedText = 2131625257;
			
			public const int textviewAutopilotAuthorInfo = 2131625258;
			
			public const int textviewAutopilotEasySearchInfo = 2131625259;
			
			public const int textviewAutopilotFrequency = 2131625260;
			
			public const int textviewAutopilotHashtagAdd = 2131625261;
			
			public const int textviewAutopilotHashtagTitle = 2131625262;
			
			public const int textviewAutopilotHashtagToggle = 2131625263;
			
			public const int textviewAutopilotKeywordSubmit = 2131625264;
			
			public const int textviewAutopilotListTitle = 2131625265;
			
			public const int textviewAutopilotPostCategoriesInfo = 2131625266;
			
			public const int textviewAutopilotScheduleSubmit = 2131625267;
			
			public const int textviewAutopilotServiceInfo = 2131625268;
			
			public const int textviewAutopilotTagsInfo = 2131625269;
			
			public const int textviewAutopilotTextPostCampaignTextAdd = 2131625270;
			
			public const int textviewAutopilotTextPostFeedTextAdd = 2131625271;
			
			public const int textviewAutopilotTextPosts = 2131625272;
			
			public const int textviewAutopilotTextPostsAuthorTitle = 2131625273;
			
			public const int textviewAutopilotTextPostsCampaignTitle = 2131625274;
			
			public const int textviewAutopilotTextPostsCampaignsInfo = 2131625275;
			
			public const int textviewAutopilotTextPostsCategoriesTitle = 2131625276;
			
			public const int textviewAutopilotTextPostsFeedTitle = 2131625277;
			
			public const int textviewAutopilotTextPostsFeedsInfo = 2131625278;
			
			public const int textviewEmptyStateButton = 2131625279;
			
			public const int textview_message_from_buffering_screen = 2131625280;
			
			public const int time = 2131624825;
			
			public const int title = 2131623964;
			
			public const int titleDividerNoCustom = 2131624064;
			
			public const int title_8_1 = 2131624410;
			
			public const int title_8_2 = 2131624414;
			
			public const int title_8_3 = 2131624417;
			
			public const int title_8_4 = 2131624420;
			
			public const int title_8_5 = 2131624411;
			
			public const int title_layout = 2131625281;
			
			public const int title_template = 2131624062;
			
			public const int tooltipOkay = 2131625282;
			
			public const int tooltipText = 2131625283;
			
			public const int top = 2131624012;
			
			public const int topPanel = 2131624061;
			
			public const int top_button = 2131624257;
			
			public const int top_text = 2131624284;
			
			public const int topicButtons = 2131625284;
			
			public const int topicCancelButton = 2131625285;
			
			public const int topicConfirmCancelButton = 2131625286;
			
			public const int topicConfirmDelete = 2131624893;
			
			public const int topicConfirmDeleteButton = 2131625287;
			
			public const int topicConfirmDeleteSubTitle = 2131625288;
			
			public const int topicConfirmDeleteTitle = 2131624894;
			
			public const int topicContentSubTitle = 2131625289;
			
			public const int topicContentTitle = 2131625290;
			
			public const int topicCreateButton = 2131625291;
			
			public const int topicDeleteButton = 2131625292;
			
			public const int topicEmailButton = 2131624876;
			
			public const int topicEmailButtonImage = 2131624878;
			
			public const int topicEmailButtonText = 2131624877;
			
			public const int topicEmailNotificationTitle = 2131625293;
			
			public const int topicEntryForm = 2131624857;
			
			public const int topicEntryFormLayout1 = 2131624859;
			
			public const int topicEntryInner = 2131624852;
			
			public const int topicEntryIntro = 2131625294;
			
			public const int topicEntryLogo = 2131624854;
			
			public const int topicEntryOuter = 2131624851;
			
			public const int topicEntryScrollView = 2131624858;
			
			public const int topicEntryTitle2Layout = 2131624855;
			
			public const int topicEntryTitle2Text = 2131624856;
			
			public const int topicEntryTitleLayout = 2131624853;
			
			public const int topicError = 2131624883;
			
			public const int topicItem_text = 2131625295;
			
			public const int topicItem_x = 2131625296;
			
			public const int topicKeywordEntry = 2131624868;
			
			public const int topicKeywordEntryButton = 2131624869;
			
			public const int topicKeywordEntryLayout = 2131624867;
			
			public const int topicKeywordItem = 2131624833;
			
			public const int topicKeywordItemButton = 2131624899;
			
			public const int topicKeywordItemText = 2131624834;
			
			public const int topicKeywordList = 2131625297;
			
			public const int topicKeywordListForm = 2131625298;
			
			public const int topicKeywordPicker = 2131624889;
			
			public const int topicKeywordPickerLayout = 2131624891;
			
			public const int topicKeywordPickerScroll = 2131624890;
			
			public const int topicKeywordRemoveButton = 2131625299;
			
			public const int topicKeywordTitle = 2131625300;
			
			public const int topicKeywordsLayout = 2131624871;
			
			public const int topicLine1 = 2131624863;
			
			public const int topicLine2 = 2131624870;
			
			public const int topicLine3 = 2131624872;
			
			public const int topicList = 2131625301;
			
			public const int topicListItemTitle = 2131625302;
			
			public const int topicListPlusMinus = 2131625303;
			
			public const int topicMobileNotificationTitle = 2131625304;
			
			public const int topicNotificationButton = 2131624879;
			
			public const int topicNotificationButtonImage = 2131624881;
			
			public const int topicNotificationButtonLayout = 2131624875;
			
			public const int topicNotificationButtonText = 2131624880;
			
			public const int topicRecommendButton = 2131624864;
			
			public const int topicRecommendButtonText = 2131625305;
			
			public const int topicRecommendedButtonPlus = 2131624866;
			
			public const int topicRecommendedButtonText = 2131624865;
			
			public const int topicSaveButton = 2131625306;
			
			public const int topicScheduleAdd = 2131624902;
			
			public const int topicScheduleAndText = 2131625307;
			
			public const int topicScheduleDelete = 2131624903;
			
			public const int topicScheduleHour = 2131624901;
			
			public const int topicScheduleLayout = 2131624873;
			
			public const int topicScheduleLayout2 = 2131624874;
			
			public const int topicScheduleLayoutLine = 2131624900;
			
			public const int topicScheduleList = 2131625308;
			
			public const int topicScheduleTitle = 2131625309;
			
			public const int topicStationList = 2131625310;
			
			public const int topicStationTitle = 2131625311;
			
			public const int topicSuggestedKeywordCheck = 2131624905;
			
			public const int topicSuggestedKeywordText = 2131624904;
			
			public const int topicTitle = 2131624861;
			
			public const int topicTitleEntry = 2131625312;
			
			public const int topicTitleEntryIcon = 2131624862;
			
			public const int topicTitleEntryLayout = 2131624860;
			
			public const int topicTopicsForm = 2131625313;
			
			public const int topicsBackButton = 2131624888;
			
			public const int topicsButtons = 2131624885;
			
			public const int topicsCancelDeleteButton = 2131624898;
			
			public const int topicsConfirmButtons = 2131624896;
			
			public const int topicsConfirmDeleteButton = 2131624897;
			
			public const int topicsConfirmDeleteText = 2131624895;
			
			public const int topicsContinueButton = 2131624884;
			
			public const int topicsDeleteButton = 2131624887;
			
			public const int topicsKeywordBackButton = 2131624892;
			
			public const int topicsSaveButton = 2131624886;
			
			public const int touch_outside = 2131624290;
			
			public const int transition_current_scene = 2131623951;
			
			public const int transition_layout_save = 2131623952;
			
			public const int transition_position = 2131623953;
			
			public const int transition_scene_layoutid_cache = 2131623954;
			
			public const int transition_transform = 2131623955;
			
			public const int txtCountry = 2131625314;
			
			public const int txtCountryError = 2131625315;
			
			public const int txtEmail = 2131625316;
			
			public const int txtEmailError = 2131625317;
			
			public const int txtPasswordError = 2131625318;
			
			public const int txtTagCloud = 2131625319;
			
			public const int uniform = 2131623995;
			
			public const int up = 2131623945;
			
			public const int useLogo = 2131623988;
			
			public const int validationCodeError = 2131624785;
			
			public const int validationCodeText = 2131624784;
			
			public const int versionLabel = 2131625320;
			
			public const int video_content_layout = 2131625321;
			
			public const int video_details_layout = 2131624454;
			
			public const int video_image = 2131624455;
			
			public const int video_title = 2131624456;
			
			public const int video_url = 2131624457;
			
			public const int viewFlipper = 2131625322;
			
			public const int viewHolder = 2131625323;
			
			public const int view_holder = 2131625324;
			
			public const int view_offset_helper = 2131623958;
			
			public const int visible = 2131624906;
			
			public const int volume_item_container = 2131624806;
			
			public const int webViewGui = 2131624322;
			
			public const int webviewLayout = 2131625325;
			
			public const int webview_layout = 2131625326;
			
			public const int what = 2131625327;
			
			public const int whats_on = 2131625328;
			
			public const int wide = 2131623976;
			
			public const int wifi_check = 2131624307;
			
			public const int wifi_check_text = 2131624388;
			
			public const int withText = 2131624010;
			
			public const int wrap_content = 2131623996;
		}
	}
}
#pragma warning restore 1591
