/*
 * Sends one email to the recipient in the request. It can attach either a JPEG rendered from
 * receipt HTML or a file decoded from Base64. The email is tagged with merchant and terminal
 * details when the current user's bank is set up for notifications. ValidateRequest requires a
 * subject and a recipient. Execute then builds the attachment and then the notification model,
 * passes both to SendEmailAsync, and marks the response successful.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.UserMessages;
using Common.Message.BankNotificationManagement;
using Framework.Core;
using SOLRANEX.Utilities;
using System.Threading;
using System.Drawing;
using Common.DbPropertyLayer;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace SOLRANEX.UserManagement
{
	/// <summary>
	/// Closes the generic sender over the concrete email request and response types.
	/// </summary>
	public class SendEmail : SendEmail<SendEmailReq, SendEmailRes>
	{
	}

    /// <summary>
    /// Sends email to a given email id
    /// </summary>
	public class SendEmail<T, R> : TransformOperationBase<T, R>
		where T : SendEmailReq, new()
		where R : SendEmailRes, new()
	{
		#region event handlers
		
		/// <summary>
		/// Handler for subscription of validation request.
		/// </summary>
		protected override void ValidateRequest(T requestParameter)
		{
			if (string.IsNullOrEmpty(requestParameter.Subject) || string.IsNullOrEmpty(requestParameter.EmailTo))
			{
				throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
			}
		}

		/// <summary>
		/// Handler for subscription of response finalization.
		/// </summary>
		protected override void Execute(T requestParameter, R responseParameter)
		{
			// Created for every email and passed in the attachment list even when the request has
			// no attachment, in which case FileName and File stay unset.
			MailDocument attachment = new MailDocument();
			// When the request has both an attachment and a receipt number, the attachment is
			// treated as receipt HTML and rendered to an image.
			if (!string.IsNullOrWhiteSpace(requestParameter.EmailAttachment)
                && !string.IsNullOrWhiteSpace(requestParameter.ReceiptNo))
            {
				var imgSize = new Size(requestParameter.ImageWidth, requestParameter.ImageHeight);
				Bitmap receiptImage = null;
				Exception renderError = null;
				var mre = new ManualResetEvent(false);
				// Rendering runs on a separate single-threaded-apartment thread. The caller blocks
				// on mre, which the finally block sets whether rendering succeeds or fails.
				var thread = new Thread(() =>
				{
					try
					{
						receiptImage = GetReceiptImage(requestParameter.EmailAttachment, imgSize);
					}
					catch (Exception ex)
					{
						renderError = ex;
					}
					finally
					{
						mre.Set();
					}
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				mre.WaitOne();
				thread.Abort();
				// Rethrows a rendering failure on the calling thread with its original stack trace
				// kept.
				if (renderError != null)
					ExceptionDispatchInfo.Capture(renderError).Throw();
				var memoryStreamImage = new MemoryStream(HtmlToBitmapConverter.ImageToByteArray(receiptImage));
				// Names the rendered image after the receipt number, so receipt R1 is attached as
				// "R1.jpg".
				attachment.FileName = $"{requestParameter.ReceiptNo}.jpg";
				attachment.File = memoryStreamImage;
			}
			else if (!string.IsNullOrWhiteSpace(requestParameter.EmailAttachment))
			{
				// Without a receipt number, the attachment must be Base64 text. Invalid Base64
				// makes Convert.FromBase64String throw a FormatException before anything is sent.
				MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(requestParameter.EmailAttachment));
				attachment.FileName = $"{requestParameter.AttachedFileName}";
				attachment.File = stream;
			}

			var bankNotificationModel = (BankNotificationModel)null;
			// The notification check uses CurrentUserBankId, while the send below uses the
			// request's BankId.
			if (requestParameter.CurrentUserBankId != null)
			{
				BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration((long)requestParameter.CurrentUserBankId);
				if (bankConfiguration != null && (bankConfiguration.HostRefIdForNotification ?? 0) > 0)
				{
					// A null CurrentUserId becomes 0 through GetValueOrDefault.
					UserProfile userProfile = UserProfileDBHelper.GetUserProfile((long)requestParameter.CurrentUserId.GetValueOrDefault());
					Merchant merchant = null;
					Terminal terminal = null;
					if (userProfile.MerchantRefId != null)
					{
						merchant = MerchantDBHelper.GetMerchant((long)(int)userProfile.MerchantRefId, false);
						if (merchant != null)
							terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId((decimal)merchant.MerchantRefId);
					}
					else if (userProfile.TerminalNodeId != null)
					{
						terminal = TerminalDBHelper.GetTerminal((int)userProfile.TerminalNodeId);
						if (terminal != null)
							merchant = MerchantDBHelper.GetTerminalAllowedMerchants(terminal.NodeId).FirstOrDefault();
					}
					// Merchant and terminal fields are filled only for whichever lookups found a
					// record, and the rest stay null.
					bankNotificationModel = new BankNotificationModel()
					{
						Action = BankNotificationManagementConstants.SupportTicket
					};
					if (merchant != null)
					{
						bankNotificationModel.MerchantId = merchant.MerchantId.ToString("0");
						bankNotificationModel.MerchantName = merchant.MerchantName;
						bankNotificationModel.MerchantRefId = merchant.MerchantRefId.ToString();
					}
					if (terminal != null)
					{
						bankNotificationModel.TerminalId = terminal.TerminalId.ToString("0");
						bankNotificationModel.TerminalNodeId = terminal.NodeId.ToString();
					}
				}
			}
			SOLRANEXOperationBase<T, R>.SendEmailAsync(requestParameter.EmailTo, requestParameter.Subject, requestParameter.Body, true, new List<MailDocument>
			{
				attachment
			}, "", requestParameter.BankId, null, true, bankNotificationModel);
			// Success is set once SendEmailAsync returns.
			responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
		}

		private Bitmap GetReceiptImage(string htmlReciptView, Size imgSize)
		{
			var htmlToImageConv = new HtmlToBitmapConverter();
			Bitmap receiptImage = htmlToImageConv.Render(htmlReciptView, imgSize);
			return receiptImage;
		}
		#endregion event handlers
	}
}
