/// <summary>
/// Holds numeric event codes grouped by thousands: game start, settings, locale loading, interface
/// actions such as buttons, sliders, switches and menu items, and value or message updates.
/// </summary>
public static class GScode {
   public static int START_GAME = 1001;
   public static int GAMESCRIBE_CREATED = 1002;
   public static int SETTINGS = 2001;
   public static int LOAD_LOCALE = 3001;
   public static int PRESS_BUTTON = 4001;
   public static int MOVE_SLIDER = 4002;
   public static int PRESS_CLEAR = 4003;
   public static int LOAD_DATASET = 4004;
   public static int FLIP_SWITCH = 4005;
   public static int SELECT_MENU_ITEM = 4006;
   public static int SPIGGOT_ACTION = 5001;
   public static int MESSAGE_REMOVED = 5002;
   public static int UPDATE_VALUE = 5003;
   public static int UPDATE_ARRAY = 5004;
}
