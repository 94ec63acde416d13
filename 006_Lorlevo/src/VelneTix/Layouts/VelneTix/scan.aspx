<%@ Page Language="C#" Inherits="VelneTix.Layouts.VelneTix.scan" %>
<%@ Register TagPrefix="Lorlevo" Namespace="Lorlevo.SharePoint.Features" Assembly="Lorlevo" %>
<html>
<head runat="server"><title>Scan</title></head>
<body>
<form id="form1" runat="server">
<Lorlevo:LorlevoScanControl ID="LorlevoScanControl111" runat="server" />
</form>
</body>
</html>
