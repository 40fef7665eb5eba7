using VisuNetCC4.Shared.VerbDefinitions;

namespace VisuNetServiceContracts
{
   public static class ProfileStateEnumExtension
   {
      /// <summary>
      /// Null counts as not startable. Only Stopped, Configured and ConnectionFailed allow a start.
      /// </summary>
      public static bool CanProfileBeStarted(this ProfileStateEnum? profile)
      {
         if (profile.HasValue)
         {
            var value = profile.Value;
            if (value == ProfileStateEnum.Stopped || value == ProfileStateEnum.Configured || value == ProfileStateEnum.ConnectionFailed)
               return true;
         }
         return false;
      }

      /// <summary>
      /// A profile that is starting can be stopped. Null returns false.
      /// </summary>
      public static bool CanProfileBeStopped(this ProfileStateEnum? connection)
      {
         if (connection.HasValue)
         {
            var value = connection.Value;
            if (value == ProfileStateEnum.StartingInProgress || value == ProfileStateEnum.Started)
               return true;
         }
         return false;
      }
   }
}
