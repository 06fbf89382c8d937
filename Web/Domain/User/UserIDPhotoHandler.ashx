<%@ WebHandler Language="C#" Class="Domain_User_UserIDPhotoHandler" %>
