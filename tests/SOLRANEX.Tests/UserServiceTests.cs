/*
 * Drives the user, lookup and mail services end to end through the running host, using the Users
 * helpers: Post sends JSON to a service method, WithAccount makes a fresh active account with a
 * random mobile, and LastOtp and LastText read what the SMS gateway last received for a mobile.
 * Most tests sign in in two steps, UserLogin and then ValidateOtp with the code texted to the
 * account's phone. Each test makes its own accounts, names or addresses from fresh GUID or random
 * values, so reruns against the same database never collide. Outcomes are checked on the service
 * answers and, where a change must persist, by reading the database directly.
 */
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.LookupMessages;
using Common.Message.UserMessages;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using WebMatrix.WebData;
using Xunit;

namespace SOLRANEX.Tests
{
    public class UserServiceTests
    {
        /// <summary>
        /// Only the first sign-in step runs, so true means the password was accepted and no session
        /// is opened; tests use it to tell an old password from a new one.
        /// </summary>
        private static bool SignsIn(string userName, string password)
        {
            return Users.Post<UserLoginRes>("UserService", "UserLogin", new UserLoginReq { UserName = userName, Password = password }).Success == SuccessEnum.Success;
        }

        /// <summary>
        /// Completes both sign-in steps, and the OTP read from the phone's last text must be the
        /// one UserLogin just sent; callers take the SessionId of the result.
        /// </summary>
        private ValidateOtpRes SignIn(UserProfile user, string password)
        {
            var login = Users.Post<UserLoginRes>("UserService", "UserLogin", new UserLoginReq { UserName = user.UserName, Password = password });
            Assert.Equal(SuccessEnum.Success, login.Success);
            return Users.Post<ValidateOtpRes>("UserService", "ValidateOtp", new ValidateOtpReq { UserName = user.UserName, Password = password, HaveOTP = true, VerificationCode = Users.LastOtp(user.Phone) });
        }

        [Fact]
        public void UserLogin_sends_an_OTP_by_SMS_and_ValidateOtp_with_it_opens_a_session()
        {
            // A new account made by WithAccount, by default SuperAdmin with SMS notification and a
            // phone, so UserLogin answers with an OTP instead of a no-mobile error.
            var user = Users.WithAccount("Secret-123");

            var login = Users.Post<UserLoginRes>("UserService", "UserLogin", new UserLoginReq { UserName = user.UserName, Password = "Secret-123" });
            Assert.True(login.HaveOTP);
            Assert.Equal("sms", login.VerificationMethod);
            // LastOtp takes the last run of four digits in the latest text to this phone, or null
            // when none has arrived.
            var otp = Users.LastOtp(user.Phone);
            Assert.NotNull(otp);

            var validated = Users.Post<ValidateOtpRes>("UserService", "ValidateOtp", new ValidateOtpReq { UserName = user.UserName, Password = "Secret-123", HaveOTP = true, VerificationCode = otp });

            Assert.Equal(SuccessEnum.Success, validated.Success);
            Assert.Equal(validated.SessionId, UserProfileDBHelper.GetUserProfile(user.UserId).CurrentSessionId);
            var lookups = Users.Post<FetchLookupRes>("LookupService", "Fetch", new FetchLookupReq { CurrentUserId = user.UserId, SessionId = validated.SessionId, Entity = LookupEntities.UserGroup });
            Assert.Equal(SuccessEnum.Success, lookups.Success);
        }

        [Fact]
        public void UserLogin_with_a_wrong_password_is_refused_and_the_trial_counted()
        {
            var user = Users.WithAccount("Secret-123");

            var login = Users.Post<UserLoginRes>("UserService", "UserLogin", new UserLoginReq { UserName = user.UserName, Password = "wrong" });

            Assert.Equal(SuccessEnum.BusinessException, login.Success);
            Assert.Equal(new[] { UserModuleConstants.InvalidUserNameOrPasswordWhenLogin }, login.Errors);
            // The account is new, so one refused attempt leaves a count of exactly 1.
            Assert.Equal(1, LoginTrialsDBHelper.GetLoginTrialByUserId(user.UserId).TrialCount);
        }

        [Fact]
        public void ValidateOtp_with_a_code_that_was_not_sent_opens_no_session()
        {
            var user = Users.WithAccount("Secret-123");
            Users.Post<UserLoginRes>("UserService", "UserLogin", new UserLoginReq { UserName = user.UserName, Password = "Secret-123" });
            // Any four-digit code other than the one sent will do; if the sent code is 0000, 1111
            // is used, otherwise 0000.
            var wrongCode = Users.LastOtp(user.Phone) == "0000" ? "1111" : "0000";

            var validated = Users.Post<ValidateOtpRes>("UserService", "ValidateOtp", new ValidateOtpReq { UserName = user.UserName, Password = "Secret-123", HaveOTP = true, VerificationCode = wrongCode });

            Assert.NotEqual(SuccessEnum.Success, validated.Success);
            // A fresh account has no session, so a null here shows the failed check stored none.
            Assert.Null(UserProfileDBHelper.GetUserProfile(user.UserId).CurrentSessionId);
        }

        [Fact]
        public void SignOut_ends_the_session_and_SessionKeepAlive_answers_only_while_it_lives()
        {
            var user = Users.WithAccount("Secret-123");
            // Only the SessionId matters here; the keep-alive calls below are tied to it.
            var session = SignIn(user, "Secret-123").SessionId;

            Assert.Equal(SuccessEnum.Success, Users.Post<SessionKeepAliveRes>("UserService", "SessionKeepAlive", new SessionKeepAliveReq { CurrentUserId = user.UserId, SessionId = session }).Success);
            Assert.Equal(SuccessEnum.Success, Users.Post<SignOutRes>("UserService", "SignOut", new SignOutReq { CurrentUserId = user.UserId, SessionId = session }).Success);

            var keepAlive = Users.Post<SessionKeepAliveRes>("UserService", "SessionKeepAlive", new SessionKeepAliveReq { CurrentUserId = user.UserId, SessionId = session });
            // After SignOut the same session id must be refused as an access error, not merely as
            // a business error.
            Assert.Equal(SuccessEnum.AccessException, keepAlive.Success);
        }

        [Fact]
        public void Register_makes_an_account_that_signs_in_with_its_role()
        {
            // Registering needs a signed-in administrator whose id and session go with every
            // request.
            var admin = Database.SignedInUser();
            var userName = "r" + System.Guid.NewGuid().ToString("N").Substring(0, 10);

            var registered = Users.Post<RegisterUserRes>("UserService", "Register", new RegisterUserReq
            {
                CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserName = userName, Password = "Pass-1234", UserRole = "User"
            });

            Assert.Equal(SuccessEnum.Success, registered.Success);
            var login = Users.Post<UserLoginRes>("UserService", "UserLogin", new UserLoginReq { UserName = userName, Password = "Pass-1234" });
            // The new account has no mobile, so the test takes the NoMobile error, rather than the
            // invalid-credentials one, as its sign that the name and password are known.
            Assert.Equal(new[] { UserModuleConstants.NoMobile }, login.Errors);
            Assert.Equal("User", UserProfileDBHelper.GetUserRole(registered.UserId));
            // The same user name again must be refused as a business error, whatever the password.
            var again = Users.Post<RegisterUserRes>("UserService", "Register", new RegisterUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserName = userName, Password = "x", UserRole = "User" });
            Assert.Equal(SuccessEnum.BusinessException, again.Success);
        }

        [Fact]
        public void UpdatePassword_needs_the_old_password_and_replaces_it()
        {
            var user = Users.WithAccount("Secret-123");
            var session = SignIn(user, "Secret-123").SessionId;

            // A wrong old password is refused even though the new one and its confirmation match.
            var wrongOld = Users.Post<UpdatePasswordRes>("UserService", "UpdatePassword", new UpdatePasswordReq { CurrentUserId = user.UserId, SessionId = session, OldPassword = "bad", NewPassword = "New-456", ConfirmPassword = "New-456" });
            Assert.Equal(SuccessEnum.BusinessException, wrongOld.Success);

            var changed = Users.Post<UpdatePasswordRes>("UserService", "UpdatePassword", new UpdatePasswordReq { CurrentUserId = user.UserId, SessionId = session, OldPassword = "Secret-123", NewPassword = "New-456", ConfirmPassword = "New-456" });
            Assert.Equal(SuccessEnum.Success, changed.Success);
            Assert.True(SignsIn(user.UserName, "New-456"));
            // After the change only the new password signs in.
            Assert.False(SignsIn(user.UserName, "Secret-123"));
        }

        [Fact]
        public void Save_Fetch_Update_Activate_and_Search_keep_the_profiles()
        {
            var admin = Database.SignedInUser();
            var name = "s" + System.Guid.NewGuid().ToString("N").Substring(0, 10);

            // Save makes a profile of type Maker from only a name and a full name; its new id
            // comes back in UserId.
            var saved = Users.Post<SaveUserRes>("UserService", "Save", new SaveUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, User = new UserProfile { UserName = name, UserType = "Maker", FullName = "First" } });
            Assert.Equal(SuccessEnum.Success, saved.Success);

            var fetched = Users.Post<FetchUserRes>("UserService", "Fetch", new FetchUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserId = saved.UserId });
            Assert.Equal(name, fetched.User.UserName);
            // A saved user must change the password at the first sign-in.
            Assert.True(fetched.User.ForceChangePassword);

            fetched.User.FullName = "Second";
            // The whole fetched profile is sent back with only FullName changed.
            Assert.Equal(SuccessEnum.Success, Users.Post<UpdateUserRes>("UserService", "Update", new UpdateUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, User = fetched.User }).Success);
            Assert.Equal(SuccessEnum.Success, Users.Post<ActivateUserRes>("UserService", "Activate", new ActivateUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserId = saved.UserId, Status = (int)UserStatus.Active }).Success);

            var found = Users.Post<SearchUserRes>("UserService", "Search", new SearchUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserName = name });
            // The name is unique to this run, so the search must find exactly one profile;
            // Assert.Single returns it for the checks below.
            var user = Assert.Single(found.Users);
            Assert.Equal("Second", user.FullName);
            Assert.Equal((int)UserStatus.Active, user.Status);

            // A negative id matches no profile, and fetching it is a business error rather than an
            // empty success.
            var missing = Users.Post<FetchUserRes>("UserService", "Fetch", new FetchUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserId = -5 });
            Assert.Equal(SuccessEnum.BusinessException, missing.Success);
        }

        [Fact]
        public void GenerateUserId_names_a_terminal_user_after_the_terminal_and_avoids_taken_names()
        {
            var admin = Database.SignedInUser();
            // Next gives eight digits, from 10000000 up to 99999998.
            var terminalId = new System.Random().Next(10000000, 99999999);
            var nodeId = DataAccess.Insert(new Terminal { TerminalId = terminalId, Name = "T" }, "NodeId");
            WebSecurity.CreateUserAndAccount(terminalId.ToString(), "x");

            var generated = Users.Post<GenerateTerminalUserIdRes>("UserService", "GenerateUserId", new GenerateTerminalUserIdReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, TerminalNodeId = nodeId });

            Assert.Equal(SuccessEnum.Success, generated.Success);
            Assert.Equal(terminalId + "_1", generated.UserName);
        }

        [Fact]
        public void Notify_gives_the_user_a_new_password()
        {
            var admin = Database.SignedInUser();
            var user = Users.WithAccount("Secret-123");

            var notified = Users.Post<NotifyUserRes>("UserService", "Notify", new NotifyUserReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserId = user.UserId });

            Assert.Equal(SuccessEnum.Success, notified.Success);
            string password = null;
            // Polls the last text up to 40 times, half a second apart (at most 20 seconds), since
            // the service sends the new password after it answers.
            for (int i = 0; i < 40 && password == null; i++)
            {
                System.Threading.Thread.Sleep(500);
                password = System.Text.RegularExpressions.Regex.Match(Users.LastText(user.Phone) ?? string.Empty, @"password is (\S+)$").Groups[1].Value;
                // Groups[1].Value is empty when the text does not match, so it is turned into null
                // to keep the loop going.
                password = password == string.Empty ? null : password;
            }
            Assert.NotNull(password);
            Assert.True(SignsIn(user.UserName, password));
        }
            /// <summary>
            /// Takes the password from a text that ends in "password is" and a word; it checks
            /// first and sleeps after, giving up with null after 40 tries.
            /// </summary>
            private static string NewPasswordSentTo(string mobile)
        {
            for (int i = 0; i < 40; i++)
            {
                var match = System.Text.RegularExpressions.Regex.Match(Users.LastText(mobile) ?? string.Empty, @"password is (\S+)$");
                if (match.Success)
                {
                    return match.Groups[1].Value;
                }
                System.Threading.Thread.Sleep(500);
            }
            return null;
        }

        [Fact]
        public void ResetPassword_gives_the_user_a_new_password_and_refuses_a_user_without_email()
        {
            var admin = Database.SignedInUser();
            var user = Users.WithAccount("Secret-123");
            var request = new ResetPasswordReq { CurrentUserId = admin.UserId, SessionId = admin.CurrentSessionId, UserId = user.UserId, NewPassword = "Reset-789", ConfirmPassword = "Reset-789" };

            // The first call comes while the account has no email, and the exact error list must
            // be UserHasNoEmail alone.
            Assert.Equal(new[] { BusinessExceptionConstants.UserHasNoEmail }, Users.Post<ResetPasswordRes>("UserService", "ResetPassword", request).Errors);

            user.Email = "user@example.com";
            // The same request is sent again once the email is saved, so only the email differs
            // between the two calls.
            UserProfileDBHelper.SaveUserProfile(user);
            var reset = Users.Post<ResetPasswordRes>("UserService", "ResetPassword", request);

            Assert.Equal(SuccessEnum.Success, reset.Success);
            Assert.True(reset.IsSendSMS);
            Assert.True(SignsIn(user.UserName, "Reset-789"));
        }

        [Fact]
        public void A_forgotten_password_is_replaced_after_the_OTP_sent_by_SMS_is_checked()
        {
            // A Merchant account is given a new active bank and an email before the
            // forgotten-password flow starts.
            var user = Users.WithAccount("Secret-123", "Merchant");
            user.BankId = DataAccess.Insert(new Bank { Name = "Bank", IsActive = true }, "Id");
            user.Email = "merchant@example.com";
            UserProfileDBHelper.SaveUserProfile(user);

            // DateTimeCreated uses the sortable "s" format, date and time joined by T without a
            // zone.
            var trial = Users.Post<ForgotPasswordTrialsRes>("UserService", "ForgotPasswordTrialsService",
                new ForgotPasswordTrialsReq { UserName = user.UserName, UserMobileNumber = user.Phone, DateTimeCreated = System.DateTime.Now.ToString("s") });
            Assert.Equal(SuccessEnum.Success, trial.Success);
            // The trial texts a six-digit code, taken here as the first run of six digits in the
            // latest text.
            var otp = System.Text.RegularExpressions.Regex.Match(Users.LastText(user.Phone), @"\d{6}").Value;

            // 1 is sent as the wrong code, and it must not succeed.
            var wrong = Users.Post<CheckForgotPasswordOtpRes>("UserService", "CheckForgotPasswordOtpService", new CheckForgotPasswordOtpReq { UserName = user.UserName, OtpCode = 1 });
            Assert.NotEqual(SuccessEnum.Success, wrong.Success);

            var check = Users.Post<CheckForgotPasswordOtpRes>("UserService", "CheckForgotPasswordOtpService", new CheckForgotPasswordOtpReq { UserName = user.UserName, OtpCode = long.Parse(otp) });
            Assert.True(check.OpertionSuccess);
            // The right code makes the service text a new password, which must then sign in.
            Assert.True(SignsIn(user.UserName, NewPasswordSentTo(user.Phone)));
        }
            [Fact]
        public void SendEMail_sends_the_mail_with_its_attachment_through_the_mail_server()
        {
            var user = Database.SignedInUser();
            // A fresh address keeps other mails out, so MailsTo must return exactly one.
            var to = "to-" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var attachment = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("receipt file"));

            var sent = Users.Post<SendEmailRes>("UserService", "SendEMail", new SendEmailReq
            {
                CurrentUserId = user.UserId, SessionId = user.CurrentSessionId, EmailTo = to, Subject = "Receipt", Body = "Your receipt",
                EmailAttachment = attachment, AttachedFileName = "receipt.txt"
            });

            Assert.Equal(SuccessEnum.Success, sent.Success);
            var mail = Assert.Single(Users.MailsTo(to));
            // MailsTo returns each mail as received, headers included, so the subject line is
            // matched as text.
            Assert.Contains("Subject: Receipt", mail);
            Assert.Contains(attachment, mail);
        }
            [Fact]
        public void RegisterExternal_takes_only_a_request_signed_with_the_shared_secret()
        {
            // Adds the secret only where no row with that name exists, so a value already set is
            // kept and reruns do not add rows.
            DataAccess.Execute("INSERT INTO \"ConfParameter\" (\"ParamName\", \"ParamValue\") SELECT 'RegisterUserExternalSecretKey', 'partner-secret' " +
                "WHERE NOT EXISTS (SELECT 1 FROM \"ConfParameter\" WHERE \"ParamName\" = 'RegisterUserExternalSecretKey')");
            // The secret is read back from the table, so the hash below matches whatever value is
            // stored, not necessarily the one inserted above.
            var secret = SysConfigurationManagerValue("RegisterUserExternalSecretKey");
            var request = new RegisterUserExternalReq { UserName = "x" + System.Guid.NewGuid().ToString("N").Substring(0, 10), Password = "Pass-1234", UserRole = "User", TxnDateTime = "20261210120000" };
            // The hash covers UserName, UserRole, Password and TxnDateTime in this order, as
            // name=value pairs joined by &, keyed with the secret.
            request.HMac = SOLRANEX.Security.SecureHash.GenerateSecureHash(
                $"UserName={request.UserName}&UserRole={request.UserRole}&Password={request.Password}&TxnDateTime={request.TxnDateTime}", secret);

            // Same fields with a bad HMac must be refused as an access error before anything is
            // registered.
            var forged = Users.Post<RegisterUserExternalRes>("UserService", "RegisterExternal", new RegisterUserExternalReq
            {
                UserName = request.UserName, Password = request.Password, UserRole = request.UserRole, TxnDateTime = request.TxnDateTime, HMac = "forged"
            });
            Assert.Equal(SuccessEnum.AccessException, forged.Success);

            var registered = Users.Post<RegisterUserExternalRes>("UserService", "RegisterExternal", request);
            Assert.Equal(SuccessEnum.Success, registered.Success);
            // The id returned by the signed call must belong to a profile with the requested name.
            Assert.Equal(request.UserName, UserProfileDBHelper.GetUserProfile(registered.UserId).UserName);
        }

        private static string SysConfigurationManagerValue(string name)
        {
            // Only the row with no BankId is read; QueryFirst takes the first one found.
            return DataAccess.QueryFirst<string>("SELECT \"ParamValue\" FROM \"ConfParameter\" WHERE \"ParamName\" = @name AND \"BankId\" IS NULL", new { name });
        }
    }
}
