namespace IdentityServer.Resources {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class General {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal General() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IdentityServer.Resources.General", typeof(General).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccountSettings {
            get {
                return ResourceManager.GetString("AccountSettings", resourceCulture);
            }
        }
        
        public static string AuthAppAdd {
            get {
                return ResourceManager.GetString("AuthAppAdd", resourceCulture);
            }
        }
        
        public static string AuthAppReset {
            get {
                return ResourceManager.GetString("AuthAppReset", resourceCulture);
            }
        }
        
        public static string AuthAppResetKey {
            get {
                return ResourceManager.GetString("AuthAppResetKey", resourceCulture);
            }
        }
        
        public static string AuthAppSetup {
            get {
                return ResourceManager.GetString("AuthAppSetup", resourceCulture);
            }
        }
        
        public static string AuthAppSetupTitle {
            get {
                return ResourceManager.GetString("AuthAppSetupTitle", resourceCulture);
            }
        }
        
        public static string AuthAppStep1App {
            get {
                return ResourceManager.GetString("AuthAppStep1App", resourceCulture);
            }
        }
        
        public static string AuthAppStep2Scan {
            get {
                return ResourceManager.GetString("AuthAppStep2Scan", resourceCulture);
            }
        }
        
        public static string AuthAppStep3Validate {
            get {
                return ResourceManager.GetString("AuthAppStep3Validate", resourceCulture);
            }
        }
        
        public static string AuthAppSteps {
            get {
                return ResourceManager.GetString("AuthAppSteps", resourceCulture);
            }
        }
        
        public static string AuthAppTitle {
            get {
                return ResourceManager.GetString("AuthAppTitle", resourceCulture);
            }
        }
        
        public static string AuthAppVerified {
            get {
                return ResourceManager.GetString("AuthAppVerified", resourceCulture);
            }
        }
        
        public static string BackAction {
            get {
                return ResourceManager.GetString("BackAction", resourceCulture);
            }
        }
        
        public static string ChangePasswordConfirmNewPassword {
            get {
                return ResourceManager.GetString("ChangePasswordConfirmNewPassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordCurrentPassword {
            get {
                return ResourceManager.GetString("ChangePasswordCurrentPassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordNewPassword {
            get {
                return ResourceManager.GetString("ChangePasswordNewPassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordTitle {
            get {
                return ResourceManager.GetString("ChangePasswordTitle", resourceCulture);
            }
        }
        
        public static string ChangePasswordUpdatePassword {
            get {
                return ResourceManager.GetString("ChangePasswordUpdatePassword", resourceCulture);
            }
        }
        
        public static string CommonSave {
            get {
                return ResourceManager.GetString("CommonSave", resourceCulture);
            }
        }
        
        public static string CompleteLoginAfterMfaSetup {
            get {
                return ResourceManager.GetString("CompleteLoginAfterMfaSetup", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Email_AlreadyActive {
            get {
                return ResourceManager.GetString("Email.AlreadyActive", resourceCulture);
            }
        }
        
        public static string Email_ValnotorTeam {
            get {
                return ResourceManager.GetString("Email.ValnotorTeam", resourceCulture);
            }
        }
        
        public static string Email_BestRegards {
            get {
                return ResourceManager.GetString("Email.BestRegards", resourceCulture);
            }
        }
        
        public static string Email_ContactForm {
            get {
                return ResourceManager.GetString("Email.ContactForm", resourceCulture);
            }
        }
        
        public static string Email_ContactUs {
            get {
                return ResourceManager.GetString("Email.ContactUs", resourceCulture);
            }
        }
        
        public static string Email_Datenschutz {
            get {
                return ResourceManager.GetString("Email.Datenschutz", resourceCulture);
            }
        }
        
        public static string Email_GoToAccount {
            get {
                return ResourceManager.GetString("Email.GoToAccount", resourceCulture);
            }
        }
        
        public static string Email_Greetings {
            get {
                return ResourceManager.GetString("Email.Greetings", resourceCulture);
            }
        }
        
        public static string Email_Impressum {
            get {
                return ResourceManager.GetString("Email.Impressum", resourceCulture);
            }
        }
        
        public static string Email_LegalPritefen {
            get {
                return ResourceManager.GetString("Email.LegalPritefen", resourceCulture);
            }
        }
        
        public static string Email_Mfa_ApproximateLocation {
            get {
                return ResourceManager.GetString("Email.Mfa.ApproximateLocation", resourceCulture);
            }
        }
        
        public static string Email_Mfa_Browser {
            get {
                return ResourceManager.GetString("Email.Mfa.Browser", resourceCulture);
            }
        }
        
        public static string Email_Mfa_IpAddress {
            get {
                return ResourceManager.GetString("Email.Mfa.IpAddress", resourceCulture);
            }
        }
        
        public static string Email_Mfa_Language {
            get {
                return ResourceManager.GetString("Email.Mfa.Language", resourceCulture);
            }
        }
        
        public static string Email_Mfa_Os {
            get {
                return ResourceManager.GetString("Email.Mfa.Os", resourceCulture);
            }
        }
        
        public static string Email_MfaDeviceSubject {
            get {
                return ResourceManager.GetString("Email.MfaDeviceSubject", resourceCulture);
            }
        }
        
        public static string Email_MfaLoginGoToValnotor {
            get {
                return ResourceManager.GetString("Email.MfaLoginGoToValnotor", resourceCulture);
            }
        }
        
        public static string Email_MfaLoginOccurred {
            get {
                return ResourceManager.GetString("Email.MfaLoginOccurred", resourceCulture);
            }
        }
        
        public static string Email_PoweredBy {
            get {
                return ResourceManager.GetString("Email.PoweredBy", resourceCulture);
            }
        }
        
        public static string Email_Question {
            get {
                return ResourceManager.GetString("Email.Question", resourceCulture);
            }
        }
        
        public static string Email_Resend {
            get {
                return ResourceManager.GetString("Email.Resend", resourceCulture);
            }
        }
        
        public static string Email_VerificationProblem {
            get {
                return ResourceManager.GetString("Email.VerificationProblem", resourceCulture);
            }
        }
        
        public static string Email_VerificationSent {
            get {
                return ResourceManager.GetString("Email.VerificationSent", resourceCulture);
            }
        }
        
        public static string EmailNotAllowed {
            get {
                return ResourceManager.GetString("EmailNotAllowed", resourceCulture);
            }
        }
        
        public static string EmailNotConfirmed {
            get {
                return ResourceManager.GetString("EmailNotConfirmed", resourceCulture);
            }
        }
        
        public static string EmailNotFound {
            get {
                return ResourceManager.GetString("EmailNotFound", resourceCulture);
            }
        }
        
        public static string ForgetDevice {
            get {
                return ResourceManager.GetString("ForgetDevice", resourceCulture);
            }
        }
        
        public static string GoToPortal {
            get {
                return ResourceManager.GetString("GoToPortal", resourceCulture);
            }
        }
        
        public static string InvalidAttempt {
            get {
                return ResourceManager.GetString("InvalidAttempt", resourceCulture);
            }
        }
        
        public static string LockedOutInfo {
            get {
                return ResourceManager.GetString("LockedOutInfo", resourceCulture);
            }
        }
        
        public static string LockedOutTitle {
            get {
                return ResourceManager.GetString("LockedOutTitle", resourceCulture);
            }
        }
        
        public static string LoginAction {
            get {
                return ResourceManager.GetString("LoginAction", resourceCulture);
            }
        }
        
        public static string LoginTitle {
            get {
                return ResourceManager.GetString("LoginTitle", resourceCulture);
            }
        }
        
        public static string ManageEmailEmail {
            get {
                return ResourceManager.GetString("ManageEmailEmail", resourceCulture);
            }
        }
        
        public static string ManageEmailTitle {
            get {
                return ResourceManager.GetString("ManageEmailTitle", resourceCulture);
            }
        }
        
        public static string ManageProfilePhoneNUmber {
            get {
                return ResourceManager.GetString("ManageProfilePhoneNUmber", resourceCulture);
            }
        }
        
        public static string ManageProfileTitle {
            get {
                return ResourceManager.GetString("ManageProfileTitle", resourceCulture);
            }
        }
        
        public static string ManageProfileUserName {
            get {
                return ResourceManager.GetString("ManageProfileUserName", resourceCulture);
            }
        }
        
        public static string Menu2fa {
            get {
                return ResourceManager.GetString("Menu2fa", resourceCulture);
            }
        }
        
        public static string MenuEmail {
            get {
                return ResourceManager.GetString("MenuEmail", resourceCulture);
            }
        }
        
        public static string MenuPassword {
            get {
                return ResourceManager.GetString("MenuPassword", resourceCulture);
            }
        }
        
        public static string MenuProfile {
            get {
                return ResourceManager.GetString("MenuProfile", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string RecoveryCodeInvalid {
            get {
                return ResourceManager.GetString("RecoveryCodeInvalid", resourceCulture);
            }
        }
        
        public static string RecoveryCodeLogin {
            get {
                return ResourceManager.GetString("RecoveryCodeLogin", resourceCulture);
            }
        }
        
        public static string RecoveryCodeLoginTitle {
            get {
                return ResourceManager.GetString("RecoveryCodeLoginTitle", resourceCulture);
            }
        }
        
        public static string RecoveryCodesGenerateAction {
            get {
                return ResourceManager.GetString("RecoveryCodesGenerateAction", resourceCulture);
            }
        }
        
        public static string RecoveryCodesGenerateInfo {
            get {
                return ResourceManager.GetString("RecoveryCodesGenerateInfo", resourceCulture);
            }
        }
        
        public static string RecoveryCodesGenerationInfo {
            get {
                return ResourceManager.GetString("RecoveryCodesGenerationInfo", resourceCulture);
            }
        }
        
        public static string RecoveryCodesInfo {
            get {
                return ResourceManager.GetString("RecoveryCodesInfo", resourceCulture);
            }
        }
        
        public static string RecoveryCodesList {
            get {
                return ResourceManager.GetString("RecoveryCodesList", resourceCulture);
            }
        }
        
        public static string RecoveryCodesNone {
            get {
                return ResourceManager.GetString("RecoveryCodesNone", resourceCulture);
            }
        }
        
        public static string RecoveryCodesNotManyLeft {
            get {
                return ResourceManager.GetString("RecoveryCodesNotManyLeft", resourceCulture);
            }
        }
        
        public static string RecoveryCodesReset {
            get {
                return ResourceManager.GetString("RecoveryCodesReset", resourceCulture);
            }
        }
        
        public static string RecoveryCodesTitle {
            get {
                return ResourceManager.GetString("RecoveryCodesTitle", resourceCulture);
            }
        }
        
        public static string RecoveryCodesWarning {
            get {
                return ResourceManager.GetString("RecoveryCodesWarning", resourceCulture);
            }
        }
        
        public static string RegisterAction {
            get {
                return ResourceManager.GetString("RegisterAction", resourceCulture);
            }
        }
        
        public static string RegisterText {
            get {
                return ResourceManager.GetString("RegisterText", resourceCulture);
            }
        }
        
        public static string RegistrationSuccess {
            get {
                return ResourceManager.GetString("RegistrationSuccess", resourceCulture);
            }
        }
        
        public static string RememberDevice {
            get {
                return ResourceManager.GetString("RememberDevice", resourceCulture);
            }
        }
        
        public static string ResendEmailConfirmationAction {
            get {
                return ResourceManager.GetString("ResendEmailConfirmationAction", resourceCulture);
            }
        }
        
        public static string ResendEmailConfirmationInfo {
            get {
                return ResourceManager.GetString("ResendEmailConfirmationInfo", resourceCulture);
            }
        }
        
        public static string ResendTitle {
            get {
                return ResourceManager.GetString("ResendTitle", resourceCulture);
            }
        }
        
        public static string ResetAuthenticatorKey {
            get {
                return ResourceManager.GetString("ResetAuthenticatorKey", resourceCulture);
            }
        }
        
        public static string ResetAuthenticatorMessage1 {
            get {
                return ResourceManager.GetString("ResetAuthenticatorMessage1", resourceCulture);
            }
        }
        
        public static string ResetAuthenticatorMessage2 {
            get {
                return ResourceManager.GetString("ResetAuthenticatorMessage2", resourceCulture);
            }
        }
        
        public static string ResetAuthenticatorSuccess {
            get {
                return ResourceManager.GetString("ResetAuthenticatorSuccess", resourceCulture);
            }
        }
        
        public static string ResetAuthenticatorTitle {
            get {
                return ResourceManager.GetString("ResetAuthenticatorTitle", resourceCulture);
            }
        }
        
        public static string ResetPasswordAction {
            get {
                return ResourceManager.GetString("ResetPasswordAction", resourceCulture);
            }
        }
        
        public static string ReturnToValnotorWebsite {
            get {
                return ResourceManager.GetString("ReturnToValnotorWebsite", resourceCulture);
            }
        }
        
        public static string TwoFactorCode {
            get {
                return ResourceManager.GetString("TwoFactorCode", resourceCulture);
            }
        }
        
        public static string TwoFactorCodeInvalid {
            get {
                return ResourceManager.GetString("TwoFactorCodeInvalid", resourceCulture);
            }
        }
        
        public static string TwoFactorDisableAction {
            get {
                return ResourceManager.GetString("TwoFactorDisableAction", resourceCulture);
            }
        }
        
        public static string TwoFactorNOK {
            get {
                return ResourceManager.GetString("TwoFactorNOK", resourceCulture);
            }
        }
        
        public static string TwoFactorOK {
            get {
                return ResourceManager.GetString("TwoFactorOK", resourceCulture);
            }
        }
        
        public static string TwoFactorRecoveryAction {
            get {
                return ResourceManager.GetString("TwoFactorRecoveryAction", resourceCulture);
            }
        }
        
        public static string TwoFactorRecoveryInfo {
            get {
                return ResourceManager.GetString("TwoFactorRecoveryInfo", resourceCulture);
            }
        }
        
        public static string TwoFactorSetupInfo {
            get {
                return ResourceManager.GetString("TwoFactorSetupInfo", resourceCulture);
            }
        }
        
        public static string TwoFactorTitle {
            get {
                return ResourceManager.GetString("TwoFactorTitle", resourceCulture);
            }
        }
        
        public static string UserCompanyDeactivated {
            get {
                return ResourceManager.GetString("UserCompanyDeactivated", resourceCulture);
            }
        }
        
        public static string Val_EmailAddress {
            get {
                return ResourceManager.GetString("Val-EmailAddress", resourceCulture);
            }
        }
        
        public static string Val_Required {
            get {
                return ResourceManager.GetString("Val-Required", resourceCulture);
            }
        }
        
        public static string Val_StringLength {
            get {
                return ResourceManager.GetString("Val-StringLength", resourceCulture);
            }
        }
        
        public static string Val_StringLengthExact {
            get {
                return ResourceManager.GetString("Val-StringLengthExact", resourceCulture);
            }
        }
        
        public static string VerificationCode {
            get {
                return ResourceManager.GetString("VerificationCode", resourceCulture);
            }
        }
        
        public static string VerificationCodeInvalid {
            get {
                return ResourceManager.GetString("VerificationCodeInvalid", resourceCulture);
            }
        }
        
        public static string VerifyAction {
            get {
                return ResourceManager.GetString("VerifyAction", resourceCulture);
            }
        }
    }
}
