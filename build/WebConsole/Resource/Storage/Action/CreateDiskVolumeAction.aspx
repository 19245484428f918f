<%@ Page Language="C#" Inherits="Resource_Storage_Action_CreateDiskVolumeAction" %>
