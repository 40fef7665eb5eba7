namespace VisuNetServiceContracts
{
   public static class ProfileStateEnumExtension
   {
      /// <summary>
      /// Null counts as not startable. Only Disconnected, Idle and ConnectionFailed allow a start.
      /// </summary>
      public static bool CanProfileBeStarted(this ProfileStateEnum? profile)
      {
         if (profile.HasValue)
         {
            var value = profile.Value;
            if (value == ProfileStateEnum.Disconnected || value == ProfileStateEnum.Idle || value == ProfileStateEnum.ConnectionFailed)
               return true;
         }
         return false;
      }

      /// <summary>
      /// A profile that is connecting or connected can be stopped. Null returns false.
      /// </summary>
      public static bool CanProfileBeStopped(this ProfileStateEnum? connection)
      {
         if (connection.HasValue)
         {
            var value = connection.Value;
            if (value == ProfileStateEnum.Connecting || value == ProfileStateEnum.Connected)
               return true;
         }
         return false;
      }
   }
}
