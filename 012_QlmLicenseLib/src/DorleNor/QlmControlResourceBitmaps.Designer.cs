namespace DorleNor {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class QlmControlResourceBitmaps {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal QlmControlResourceBitmaps() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DorleNor.QlmControlResourceBitmaps", typeof(QlmControlResourceBitmaps).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap abusadmin {
            get {
                object obj = ResourceManager.GetObject("abusadmin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ZensaVel1 {
            get {
                object obj = ResourceManager.GetObject("ZensaVel1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap activedoc_image_2 {
            get {
                object obj = ResourceManager.GetObject("activedoc_image_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AgeOfKings {
            get {
                object obj = ResourceManager.GetObject("AgeOfKings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AgeofWonders {
            get {
                object obj = ResourceManager.GetObject("AgeofWonders", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Briterio {
            get {
                object obj = ResourceManager.GetObject("Briterio", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Talsalix {
            get {
                object obj = ResourceManager.GetObject("Talsalix", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Talsalix_Logo {
            get {
                object obj = ResourceManager.GetObject("Talsalix_Logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AutoFormThemeButton {
            get {
                object obj = ResourceManager.GetObject("AutoFormThemeButton", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AutoFormThemeCheckBox {
            get {
                object obj = ResourceManager.GetObject("AutoFormThemeCheckBox", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AutoFormThemeColorPicker {
            get {
                object obj = ResourceManager.GetObject("AutoFormThemeColorPicker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AutoFormThemeComboBox {
            get {
                object obj = ResourceManager.GetObject("AutoFormThemeComboBox", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap AutoFormThemeDateTimePicker {
            get {
                object obj = ResourceManager.GetObject("AutoFormThemeDateTimePicker", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bag_fire_options {
            get {
                object obj = ResourceManager.GetObject("bag_fire_options", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bb6 {
            get {
                object obj = ResourceManager.GetObject("bb6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap bbr_07 {
            get {
                object obj = ResourceManager.GetObject("bbr_07", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap DWG {
            get {
                object obj = ResourceManager.GetObject("DWG", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_ft {
            get {
                object obj = ResourceManager.GetObject("e_ft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_hotline {
            get {
                object obj = ResourceManager.GetObject("e_hotline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_license {
            get {
                object obj = ResourceManager.GetObject("e_license", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_monitor {
            get {
                object obj = ResourceManager.GetObject("e_monitor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_sales_admin {
            get {
                object obj = ResourceManager.GetObject("e_sales_admin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_sales_order {
            get {
                object obj = ResourceManager.GetObject("e_sales_order", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_sales_pp {
            get {
                object obj = ResourceManager.GetObject("e_sales_pp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap e_scan_cm10 {
            get {
                object obj = ResourceManager.GetObject("e_scan_cm10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap facebook {
            get {
                object obj = ResourceManager.GetObject("facebook", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon favicon {
            get {
                object obj = ResourceManager.GetObject("favicon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap feudal__age {
            get {
                object obj = ResourceManager.GetObject("feudal__age", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon home {
            get {
                object obj = ResourceManager.GetObject("home", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon Icone {
            get {
                object obj = ResourceManager.GetObject("Icone", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon Icone_Alert {
            get {
                object obj = ResourceManager.GetObject("Icone_Alert", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon Icone_Error {
            get {
                object obj = ResourceManager.GetObject("Icone_Error", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Icon Icone_Information {
            get {
                object obj = ResourceManager.GetObject("Icone_Information", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap Image_Registre_Fenetre {
            get {
                object obj = ResourceManager.GetObject("Image_Registre_Fenetre", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap impright {
            get {
                object obj = ResourceManager.GetObject("impright", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap keycloak {
            get {
                object obj = ResourceManager.GetObject("keycloak", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap keycloak1 {
            get {
                object obj = ResourceManager.GetObject("keycloak1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Library {
            get {
                object obj = ResourceManager.GetObject("Library", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Lincence {
            get {
                object obj = ResourceManager.GetObject("Lincence", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ManagerLabel {
            get {
                object obj = ResourceManager.GetObject("ManagerLabel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mbag_fire_options {
            get {
                object obj = ResourceManager.GetObject("mbag_fire_options", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Medieval {
            get {
                object obj = ResourceManager.GetObject("Medieval", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mperspective {
            get {
                object obj = ResourceManager.GetObject("mperspective", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mSalesadmin {
            get {
                object obj = ResourceManager.GetObject("mSalesadmin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mscancm10 {
            get {
                object obj = ResourceManager.GetObject("mscancm10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mServices {
            get {
                object obj = ResourceManager.GetObject("mServices", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mssontax {
            get {
                object obj = ResourceManager.GetObject("mssontax", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap mTsuite_S103 {
            get {
                object obj = ResourceManager.GetObject("mTsuite_S103", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MultiServer {
            get {
                object obj = ResourceManager.GetObject("MultiServer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OO_purge {
            get {
                object obj = ResourceManager.GetObject("OO_purge", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Order_Entry {
            get {
                object obj = ResourceManager.GetObject("Order_Entry", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap OTT {
            get {
                object obj = ResourceManager.GetObject("OTT", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Partager_Ecran {
            get {
                object obj = ResourceManager.GetObject("Partager_Ecran", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PDF_printer {
            get {
                object obj = ResourceManager.GetObject("PDF_printer", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap php_mysql {
            get {
                object obj = ResourceManager.GetObject("php_mysql", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Port_Menu {
            get {
                object obj = ResourceManager.GetObject("Port_Menu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Portail {
            get {
                object obj = ResourceManager.GetObject("Portail", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap print_on {
            get {
                object obj = ResourceManager.GetObject("print_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap printM_top {
            get {
                object obj = ResourceManager.GetObject("printM_top", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap printmachinechk {
            get {
                object obj = ResourceManager.GetObject("printmachinechk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Printmachinechk1 {
            get {
                object obj = ResourceManager.GetObject("Printmachinechk1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap printmachinechk2 {
            get {
                object obj = ResourceManager.GetObject("printmachinechk2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap PrintM_topw {
            get {
                object obj = ResourceManager.GetObject("PrintM_topw", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap qlm_home_page {
            get {
                object obj = ResourceManager.GetObject("qlm_home_page", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap qlttool {
            get {
                object obj = ResourceManager.GetObject("qlttool", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap FentatraQ {
            get {
                object obj = ResourceManager.GetObject("FentatraQ", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Service_online1 {
            get {
                object obj = ResourceManager.GetObject("Service_online1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap signup {
            get {
                object obj = ResourceManager.GetObject("signup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Skype_Credit {
            get {
                object obj = ResourceManager.GetObject("Skype_Credit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap SmallBusiness {
            get {
                object obj = ResourceManager.GetObject("SmallBusiness", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap srv_sales_admin {
            get {
                object obj = ResourceManager.GetObject("srv_sales_admin", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap srv_sales_order {
            get {
                object obj = ResourceManager.GetObject("srv_sales_order", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap srv_sales_pp {
            get {
                object obj = ResourceManager.GetObject("srv_sales_pp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Traffic_Light {
            get {
                object obj = ResourceManager.GetObject("Traffic_Light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Landscape18 {
            get {
                object obj = ResourceManager.GetObject("Landscape18", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Landscape20 {
            get {
                object obj = ResourceManager.GetObject("Landscape20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Landscape22 {
            get {
                object obj = ResourceManager.GetObject("Landscape22", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Landscape24 {
            get {
                object obj = ResourceManager.GetObject("Landscape24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Landscape26 {
            get {
                object obj = ResourceManager.GetObject("Landscape26", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Landscape28 {
            get {
                object obj = ResourceManager.GetObject("Landscape28", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Left18 {
            get {
                object obj = ResourceManager.GetObject("Left18", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Left20 {
            get {
                object obj = ResourceManager.GetObject("Left20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Left22 {
            get {
                object obj = ResourceManager.GetObject("Left22", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Left24 {
            get {
                object obj = ResourceManager.GetObject("Left24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Left26 {
            get {
                object obj = ResourceManager.GetObject("Left26", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Left28 {
            get {
                object obj = ResourceManager.GetObject("Left28", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Portrait18 {
            get {
                object obj = ResourceManager.GetObject("Portrait18", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Portrait20 {
            get {
                object obj = ResourceManager.GetObject("Portrait20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Portrait22 {
            get {
                object obj = ResourceManager.GetObject("Portrait22", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Portrait24 {
            get {
                object obj = ResourceManager.GetObject("Portrait24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Portrait26 {
            get {
                object obj = ResourceManager.GetObject("Portrait26", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Portrait28 {
            get {
                object obj = ResourceManager.GetObject("Portrait28", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Right18 {
            get {
                object obj = ResourceManager.GetObject("Right18", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Right20 {
            get {
                object obj = ResourceManager.GetObject("Right20", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Right22 {
            get {
                object obj = ResourceManager.GetObject("Right22", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Right24 {
            get {
                object obj = ResourceManager.GetObject("Right24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Right26 {
            get {
                object obj = ResourceManager.GetObject("Right26", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Right28 {
            get {
                object obj = ResourceManager.GetObject("Right28", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap EntComputers {
            get {
                object obj = ResourceManager.GetObject("EntComputers", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Ftbl {
            get {
                object obj = ResourceManager.GetObject("Ftbl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap HomeComputers {
            get {
                object obj = ResourceManager.GetObject("HomeComputers", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap MultiSizeOne {
            get {
                object obj = ResourceManager.GetObject("MultiSizeOne", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Server {
            get {
                object obj = ResourceManager.GetObject("Server", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap104 {
            get {
                object obj = ResourceManager.GetObject("Bitmap104", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap105 {
            get {
                object obj = ResourceManager.GetObject("Bitmap105", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap106 {
            get {
                object obj = ResourceManager.GetObject("Bitmap106", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap107 {
            get {
                object obj = ResourceManager.GetObject("Bitmap107", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap108 {
            get {
                object obj = ResourceManager.GetObject("Bitmap108", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap109 {
            get {
                object obj = ResourceManager.GetObject("Bitmap109", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap110 {
            get {
                object obj = ResourceManager.GetObject("Bitmap110", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap111 {
            get {
                object obj = ResourceManager.GetObject("Bitmap111", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap112 {
            get {
                object obj = ResourceManager.GetObject("Bitmap112", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap113 {
            get {
                object obj = ResourceManager.GetObject("Bitmap113", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap114 {
            get {
                object obj = ResourceManager.GetObject("Bitmap114", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap115 {
            get {
                object obj = ResourceManager.GetObject("Bitmap115", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap116 {
            get {
                object obj = ResourceManager.GetObject("Bitmap116", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap117 {
            get {
                object obj = ResourceManager.GetObject("Bitmap117", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap118 {
            get {
                object obj = ResourceManager.GetObject("Bitmap118", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap119 {
            get {
                object obj = ResourceManager.GetObject("Bitmap119", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap120 {
            get {
                object obj = ResourceManager.GetObject("Bitmap120", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap121 {
            get {
                object obj = ResourceManager.GetObject("Bitmap121", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap122 {
            get {
                object obj = ResourceManager.GetObject("Bitmap122", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap123 {
            get {
                object obj = ResourceManager.GetObject("Bitmap123", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap124 {
            get {
                object obj = ResourceManager.GetObject("Bitmap124", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap125 {
            get {
                object obj = ResourceManager.GetObject("Bitmap125", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap126 {
            get {
                object obj = ResourceManager.GetObject("Bitmap126", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap127 {
            get {
                object obj = ResourceManager.GetObject("Bitmap127", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap128 {
            get {
                object obj = ResourceManager.GetObject("Bitmap128", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap129 {
            get {
                object obj = ResourceManager.GetObject("Bitmap129", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap130 {
            get {
                object obj = ResourceManager.GetObject("Bitmap130", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap131 {
            get {
                object obj = ResourceManager.GetObject("Bitmap131", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap132 {
            get {
                object obj = ResourceManager.GetObject("Bitmap132", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap133 {
            get {
                object obj = ResourceManager.GetObject("Bitmap133", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap134 {
            get {
                object obj = ResourceManager.GetObject("Bitmap134", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap135 {
            get {
                object obj = ResourceManager.GetObject("Bitmap135", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap136 {
            get {
                object obj = ResourceManager.GetObject("Bitmap136", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap137 {
            get {
                object obj = ResourceManager.GetObject("Bitmap137", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap138 {
            get {
                object obj = ResourceManager.GetObject("Bitmap138", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap139 {
            get {
                object obj = ResourceManager.GetObject("Bitmap139", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap140 {
            get {
                object obj = ResourceManager.GetObject("Bitmap140", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap141 {
            get {
                object obj = ResourceManager.GetObject("Bitmap141", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap142 {
            get {
                object obj = ResourceManager.GetObject("Bitmap142", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap143 {
            get {
                object obj = ResourceManager.GetObject("Bitmap143", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap144 {
            get {
                object obj = ResourceManager.GetObject("Bitmap144", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap145 {
            get {
                object obj = ResourceManager.GetObject("Bitmap145", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap146 {
            get {
                object obj = ResourceManager.GetObject("Bitmap146", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap147 {
            get {
                object obj = ResourceManager.GetObject("Bitmap147", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap148 {
            get {
                object obj = ResourceManager.GetObject("Bitmap148", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap149 {
            get {
                object obj = ResourceManager.GetObject("Bitmap149", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap150 {
            get {
                object obj = ResourceManager.GetObject("Bitmap150", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap151 {
            get {
                object obj = ResourceManager.GetObject("Bitmap151", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap152 {
            get {
                object obj = ResourceManager.GetObject("Bitmap152", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap153 {
            get {
                object obj = ResourceManager.GetObject("Bitmap153", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap154 {
            get {
                object obj = ResourceManager.GetObject("Bitmap154", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap155 {
            get {
                object obj = ResourceManager.GetObject("Bitmap155", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap156 {
            get {
                object obj = ResourceManager.GetObject("Bitmap156", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap157 {
            get {
                object obj = ResourceManager.GetObject("Bitmap157", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap158 {
            get {
                object obj = ResourceManager.GetObject("Bitmap158", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap159 {
            get {
                object obj = ResourceManager.GetObject("Bitmap159", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap160 {
            get {
                object obj = ResourceManager.GetObject("Bitmap160", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap161 {
            get {
                object obj = ResourceManager.GetObject("Bitmap161", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap162 {
            get {
                object obj = ResourceManager.GetObject("Bitmap162", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap163 {
            get {
                object obj = ResourceManager.GetObject("Bitmap163", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap164 {
            get {
                object obj = ResourceManager.GetObject("Bitmap164", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap165 {
            get {
                object obj = ResourceManager.GetObject("Bitmap165", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap166 {
            get {
                object obj = ResourceManager.GetObject("Bitmap166", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap167 {
            get {
                object obj = ResourceManager.GetObject("Bitmap167", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap168 {
            get {
                object obj = ResourceManager.GetObject("Bitmap168", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap169 {
            get {
                object obj = ResourceManager.GetObject("Bitmap169", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap170 {
            get {
                object obj = ResourceManager.GetObject("Bitmap170", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap171 {
            get {
                object obj = ResourceManager.GetObject("Bitmap171", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap172 {
            get {
                object obj = ResourceManager.GetObject("Bitmap172", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap173 {
            get {
                object obj = ResourceManager.GetObject("Bitmap173", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap174 {
            get {
                object obj = ResourceManager.GetObject("Bitmap174", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap175 {
            get {
                object obj = ResourceManager.GetObject("Bitmap175", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap176 {
            get {
                object obj = ResourceManager.GetObject("Bitmap176", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap177 {
            get {
                object obj = ResourceManager.GetObject("Bitmap177", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap178 {
            get {
                object obj = ResourceManager.GetObject("Bitmap178", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap179 {
            get {
                object obj = ResourceManager.GetObject("Bitmap179", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap180 {
            get {
                object obj = ResourceManager.GetObject("Bitmap180", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap181 {
            get {
                object obj = ResourceManager.GetObject("Bitmap181", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap182 {
            get {
                object obj = ResourceManager.GetObject("Bitmap182", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap183 {
            get {
                object obj = ResourceManager.GetObject("Bitmap183", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap184 {
            get {
                object obj = ResourceManager.GetObject("Bitmap184", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap185 {
            get {
                object obj = ResourceManager.GetObject("Bitmap185", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap186 {
            get {
                object obj = ResourceManager.GetObject("Bitmap186", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap187 {
            get {
                object obj = ResourceManager.GetObject("Bitmap187", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap188 {
            get {
                object obj = ResourceManager.GetObject("Bitmap188", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap189 {
            get {
                object obj = ResourceManager.GetObject("Bitmap189", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap190 {
            get {
                object obj = ResourceManager.GetObject("Bitmap190", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap191 {
            get {
                object obj = ResourceManager.GetObject("Bitmap191", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap192 {
            get {
                object obj = ResourceManager.GetObject("Bitmap192", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap193 {
            get {
                object obj = ResourceManager.GetObject("Bitmap193", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap194 {
            get {
                object obj = ResourceManager.GetObject("Bitmap194", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap195 {
            get {
                object obj = ResourceManager.GetObject("Bitmap195", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap196 {
            get {
                object obj = ResourceManager.GetObject("Bitmap196", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap197 {
            get {
                object obj = ResourceManager.GetObject("Bitmap197", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap198 {
            get {
                object obj = ResourceManager.GetObject("Bitmap198", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap199 {
            get {
                object obj = ResourceManager.GetObject("Bitmap199", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap200 {
            get {
                object obj = ResourceManager.GetObject("Bitmap200", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap201 {
            get {
                object obj = ResourceManager.GetObject("Bitmap201", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap202 {
            get {
                object obj = ResourceManager.GetObject("Bitmap202", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap203 {
            get {
                object obj = ResourceManager.GetObject("Bitmap203", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap204 {
            get {
                object obj = ResourceManager.GetObject("Bitmap204", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap205 {
            get {
                object obj = ResourceManager.GetObject("Bitmap205", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap206 {
            get {
                object obj = ResourceManager.GetObject("Bitmap206", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap207 {
            get {
                object obj = ResourceManager.GetObject("Bitmap207", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap208 {
            get {
                object obj = ResourceManager.GetObject("Bitmap208", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap209 {
            get {
                object obj = ResourceManager.GetObject("Bitmap209", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap210 {
            get {
                object obj = ResourceManager.GetObject("Bitmap210", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap211 {
            get {
                object obj = ResourceManager.GetObject("Bitmap211", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap212 {
            get {
                object obj = ResourceManager.GetObject("Bitmap212", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap213 {
            get {
                object obj = ResourceManager.GetObject("Bitmap213", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap214 {
            get {
                object obj = ResourceManager.GetObject("Bitmap214", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap215 {
            get {
                object obj = ResourceManager.GetObject("Bitmap215", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap216 {
            get {
                object obj = ResourceManager.GetObject("Bitmap216", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap217 {
            get {
                object obj = ResourceManager.GetObject("Bitmap217", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap218 {
            get {
                object obj = ResourceManager.GetObject("Bitmap218", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap219 {
            get {
                object obj = ResourceManager.GetObject("Bitmap219", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap220 {
            get {
                object obj = ResourceManager.GetObject("Bitmap220", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap221 {
            get {
                object obj = ResourceManager.GetObject("Bitmap221", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap222 {
            get {
                object obj = ResourceManager.GetObject("Bitmap222", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap223 {
            get {
                object obj = ResourceManager.GetObject("Bitmap223", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap224 {
            get {
                object obj = ResourceManager.GetObject("Bitmap224", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap225 {
            get {
                object obj = ResourceManager.GetObject("Bitmap225", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap226 {
            get {
                object obj = ResourceManager.GetObject("Bitmap226", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap227 {
            get {
                object obj = ResourceManager.GetObject("Bitmap227", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap228 {
            get {
                object obj = ResourceManager.GetObject("Bitmap228", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap Bitmap229 {
            get {
                object obj = ResourceManager.GetObject("Bitmap229", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
