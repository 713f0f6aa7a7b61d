global using elbeRo.Localization;
global using CatHotel.UI;
