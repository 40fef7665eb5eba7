/*
 * Manages the credentials stored for each device. Each device method opens a new context from the
 * provider and loads the device with its Credentials row. It then disposes the context before it
 * uses the loaded values. Getters choose which stored field to return from the device's
 * AuthenticationMode, and setters write the field that matches that mode. After a write, a
 * DbCredentialChangedMessage with the credential row id goes to the messenger. When no device
 * matches, First throws InvalidOperationException, which each method logs and rethrows as
 * DbDeviceNotFoundException; the service keeps no state between calls beyond its two injected
 * dependencies.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Models.Interfaces;
using VisuNetCC4.Shared.Services;
using DbModels = VisuNetCC.Db.Models;

namespace VisuNetCC.Services
{
   /// <summary>
   /// Reads and writes per-device credentials; a missing device surfaces as
   /// DbDeviceNotFoundException with the device id.
   /// </summary>
   public class CredentialExtractionService : ICredentialExtractionService
   {
      /// <summary>
      /// Both dependencies are kept for the object's lifetime, while database contexts are created
      /// and disposed inside each call.
      /// </summary>
      public CredentialExtractionService(IDbProvider dbProvider, IMessenger messenger)
      {
         this.dbProvider = dbProvider;
         this.messenger = messenger;
      }

      /// <summary>
      /// GetUserName returns this fixed name for BasicAuthentication devices and does not use the
      /// stored Windows user name.
      /// </summary>
      public string GetDefaultShell5UserName()
      {
         return "Administrator";
      }

      /// <summary>
      /// This fixed name is returned as is, with no database access.
      /// </summary>
      public string GetDefaultShell6UserName()
      {
         return "ShellUser";
      }

      /// <summary>
      /// First throws InvalidOperationException when no device has this id, which is translated
      /// into DbDeviceNotFoundException.
      /// </summary>
      AuthenticationModeEnum ICredentialExtractionService.GetAuthenticationMechanism(int deviceId)
      {
         // Declared outside the using block so the loaded device can still be read after the
         // context is disposed; Include loads Credentials in the same query for that reason.
         DbModels.DeviceModel device;
         using (var db = this.dbProvider.GetDb())
         {
            try
            {
               // First matches on the primary key, so a missing id is the only case in which it
               // throws here.
               device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
            }
            catch (InvalidOperationException ex)
            {
               // Sequence contains no elements
               Log.Error(
                  this,
                  $"Could not find device inside db. {deviceId}",
                  null);
               throw new DbDeviceNotFoundException("Could not find device in the db.", ex, deviceId);
            }
         }

         return device.Credentials.AuthenticationMode;
      }

      public void SetAuthenticationMechanism(int deviceId, AuthenticationModeEnum newAuthenticationMechanism)
      {
         try
         {
            // The flag and the id are captured inside the using block so the message can be built
            // and sent after the context is gone.
            bool changed = false;
            int credentialModelId = -1;
            using (var db = this.dbProvider.GetDb())
            {
               var device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
               credentialModelId = device.Credentials.Id;
               // When the modes are equal, nothing is updated, saved or sent; for example, setting
               // WindowsAuthentication on a device already in WindowsAuthentication leaves the
               // database untouched and sends no message.
               if (device.Credentials.AuthenticationMode != newAuthenticationMechanism)
               {
                  device.Credentials.AuthenticationMode = newAuthenticationMechanism;
                  // Update marks the credential entity as modified, so SaveChanges writes it even
                  // if the context already tracks it.
                  db.Credentials.Update(device.Credentials);
                  db.SaveChanges();
                  changed = true;
               }
            }

            // A message is sent only when the mode actually changed and was saved, after the
            // context is disposed.
            if (changed)
            {
               this.messenger.Send(new DbCredentialChangedMessage(credentialModelId, CredentialChangeType.General));
            }
         }
         catch (InvalidOperationException ex)
         {
            // Sequence contains no elements
            Log.Error(
               this,
               $"Could not find device inside db. {deviceId}",
               null);
            throw new DbDeviceNotFoundException("Could not find device in the db.", ex, deviceId);
         }
      }
      
      public string GetUserName(int deviceId)
      {
         DbModels.DeviceModel device;
         try
         {
            using(var db = this.dbProvider.GetDb())
            {
               // Credentials is loaded here because the mode and name are read only after the
               // context has been disposed.
               device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
            }
         }
         catch (InvalidOperationException ex)
         {
            // Sequence contains no elements
            Log.Error(
               this,
               $"Could not find device inside db. {deviceId}",
               null);
            throw new DbDeviceNotFoundException("Could not find device in the db.", ex, deviceId);
         }

         // BasicAuthentication devices always use the fixed default user name, regardless of the stored
         // Windows user name.
         if (device.Credentials.AuthenticationMode == AuthenticationModeEnum.BasicAuthentication)
         {
            return this.GetDefaultShell5UserName();
         }

         return device.Credentials.WindowsUserName;
      }

      public void SetUserName(int deviceId, string newUserName)
      {
         // A null name is rejected before any database access, but an empty string passes this
         // check.
         if (newUserName == null)
         {
            Log.Error(this, "Cannot set a username, that is null.", null);
            throw new ArgumentNullException(nameof(newUserName));
         }

         // Every InvalidOperationException raised inside this try, not only the one from First, is
         // rethrown as a missing device.
         try
         {
            int credentialModelId = -1;
            using (var db = this.dbProvider.GetDb())
            {
               var device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
               credentialModelId = device.Credentials.Id;
               // The name is stored only in Windows mode, yet the change message below is sent for
               // every mode.
               if (device.Credentials.AuthenticationMode == AuthenticationModeEnum.WindowsAuthentication)
               {
                  device.Credentials.WindowsUserName = newUserName;
                  db.Credentials.Update(device.Credentials);
                  db.SaveChanges();
               }
            }

            // This is sent on every successful call, including BasicAuthentication devices where
            // no name was written; credentialModelId has already been replaced by the real row id.
            this.messenger.Send(new DbCredentialChangedMessage(credentialModelId, CredentialChangeType.General));
         }
         catch (InvalidOperationException ex)
         {
            // Sequence contains no elements
            Log.Error(
               this,
               $"Could not find device inside db. {deviceId}",
               null);
            throw new DbDeviceNotFoundException("Could not find device in the db.", ex, deviceId);
         }
      }

      public string GetPassword(int deviceId)
      {
         DbModels.DeviceModel device;

         try
         {
            using(var db = this.dbProvider.GetDb())
            {
               // Credentials is loaded here so the mode and both password fields stay readable
               // after disposal.
               device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
            }
         }
         catch (InvalidOperationException ex)
         {
            // Sequence contains no elements
            Log.Error(
               this,
               $"Could not find device inside db. {deviceId}",
               null);
            throw new DbDeviceNotFoundException("Could not find device in the db.", ex, deviceId);
         }

         if(device == null)
         {
            Log.Error(
               this,
               $"Could not find device inside db. {deviceId}",
               null);
            throw new DbDeviceNotFoundException("Could not find device in the db.", deviceId);
         }

         // In BasicAuthentication mode the stored hash is returned, not a clear-text password.
         if (device.Credentials.AuthenticationMode == AuthenticationModeEnum.BasicAuthentication)
         {
            return device.Credentials.PasswordHash;
         }

         // Every mode other than BasicAuthentication, including WindowsAuthentication, returns the
         // clear-text Windows password.
         return device.Credentials.WindowsPassword;
      }

      public void SetPassword(int deviceId, string newPassword)
      {
         // A null password is rejected before any database access, while an empty string is
         // accepted and then stored or hashed.
         if (newPassword == null)
         {
            Log.Error(this, "Cannot set a password, that is null.", null);
            throw new ArgumentNullException(nameof(newPassword));
         }

         try
         {
            int credentialModelId = -1;
            using (var db = this.dbProvider.GetDb())
            {
               var device = db.Devices.Include(x => x.Credentials).First(x => x.Id == deviceId);
               credentialModelId = device.Credentials.Id;
               // BasicAuthentication keeps only a hash of the password; every other mode stores the
               // given value as is.
               if (device.Credentials.AuthenticationMode == AuthenticationModeEnum.BasicAuthentication )
               {
                   // After this, GetPassword returns the new hash for this device, not the
                   // password that was passed in.
                   device.Credentials.PasswordHash = PasswordHashingService.HashPassword(newPassword);
               }
               else
               {
                  device.Credentials.WindowsPassword = newPassword;
               }

               // Update and SaveChanges run on every call, even if the new value matches the
               // stored one, so the message below is also always sent.
               db.Credentials.Update(device.Credentials);
               db.SaveChanges();
            }

            this.messenger.Send(new DbCredentialChangedMessage(credentialModelId, CredentialChangeType.General));
         }
         catch (InvalidOperationException ex)
         {
            // Sequence contains no elements
            Log.Error(
               this,
               $"Could not find device inside db. {deviceId}",
               null);
            throw new DbDeviceNotFoundException("Could not find device in the db.", ex, deviceId);
         }
      }
      
      /// <summary>
      /// Supplies a new database context for each operation; the service never keeps a context
      /// between calls.
      /// </summary>
      private readonly IDbProvider dbProvider;
      /// <summary>
      /// Carries DbCredentialChangedMessage to other parts of the program after a credential row
      /// has been saved.
      /// </summary>
      private readonly IMessenger messenger;
   }
}
