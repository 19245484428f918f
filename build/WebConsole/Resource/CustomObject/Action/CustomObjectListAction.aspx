<%@ Page Language="C#" Inherits="Resource_CustomObject_Action_CustomObjectListAction" %>
