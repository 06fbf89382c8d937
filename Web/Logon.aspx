<%@ Page Language="C#" Inherits="Logon" AutoEventWireup="true" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Mail server administration</title>
    <meta charset="utf-8" />
    <script type="text/javascript">
function md5(s) {
  function add(x, y) { var l = (x & 0xFFFF) + (y & 0xFFFF); return (((x >> 16) + (y >> 16) + (l >> 16)) << 16) | (l & 0xFFFF); }
  function rol(n, c) { return (n << c) | (n >>> (32 - c)); }
  function cmn(q, a, b, x, s, t) { return add(rol(add(add(a, q), add(x, t)), s), b); }
  function ff(a, b, c, d, x, s, t) { return cmn((b & c) | (~b & d), a, b, x, s, t); }
  function gg(a, b, c, d, x, s, t) { return cmn((b & d) | (c & ~d), a, b, x, s, t); }
  function hh(a, b, c, d, x, s, t) { return cmn(b ^ c ^ d, a, b, x, s, t); }
  function ii(a, b, c, d, x, s, t) { return cmn(c ^ (b | ~d), a, b, x, s, t); }
  s = unescape(encodeURIComponent(s));
  var n = ((s.length + 8) >> 6) + 1, x = new Array(n * 16), i;
  for (i = 0; i < n * 16; i++) x[i] = 0;
  for (i = 0; i < s.length; i++) x[i >> 2] |= s.charCodeAt(i) << ((i % 4) * 8);
  x[i >> 2] |= 0x80 << ((i % 4) * 8);
  x[n * 16 - 2] = s.length * 8;
  var a = 1732584193, b = -271733879, c = -1732584194, d = 271733878;
  var S = [7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21], K = [];
  for (i = 0; i < 64; i++) K[i] = Math.floor(Math.abs(Math.sin(i + 1)) * 4294967296) | 0;
  for (var k = 0; k < x.length; k += 16) {
    var oa = a, ob = b, oc = c, od = d, f, g, t;
    for (i = 0; i < 64; i++) {
      var r = i >> 4;
      g = r == 0 ? i : r == 1 ? (5 * i + 1) % 16 : r == 2 ? (3 * i + 5) % 16 : (7 * i) % 16;
      f = r == 0 ? ff : r == 1 ? gg : r == 2 ? hh : ii;
      t = f(a, b, c, d, x[k + g], S[r * 4 + i % 4], K[i]); a = d; d = c; c = b; b = t;
    }
    a = add(a, oa); b = add(b, ob); c = add(c, oc); d = add(d, od);
  }
  var h = '', w = [a, b, c, d];
  for (i = 0; i < 16; i++) h += ((w[i >> 2] >>> ((i % 4) * 8 + 4)) & 15).toString(16) + ((w[i >> 2] >>> ((i % 4) * 8)) & 15).toString(16);
  return h;
}
        // The password travels as md5(challenge key + password); the server compares it with the stored one.
        function SecureLogin() {
            if (typeof (Page_ClientValidate) == 'function' && !Page_ClientValidate()) return;
            var pwd = document.getElementById('PwdTextbox');
            pwd.value = md5('<%= _secureKey %>' + pwd.value);
        }
        // With one-way stored passwords the server hashes the password itself.
        function GeneralLogin() {
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <h2>Mail server administration</h2>
    <table>
        <tr>
            <td><asp:Localize ID="Localize1" runat="server" Text="User" /></td>
            <td><asp:TextBox ID="UserTextbox" runat="server" Columns="30" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="UserTextbox" Text="*" /></td>
        </tr>
        <tr>
            <td><asp:Localize ID="Localize2" runat="server" Text="Password" /></td>
            <td><asp:TextBox ID="PwdTextbox" runat="server" TextMode="Password" Columns="30" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="PwdTextbox" Text="*" /></td>
        </tr>
        <tr>
            <td><asp:Localize ID="Localize3" runat="server" Text="Language" /></td>
            <td><asp:DropDownList ID="LangComboBox" runat="server">
                    <asp:ListItem Value="ko" Text="한국어" />
                    <asp:ListItem Value="en" Text="English" />
                </asp:DropDownList></td>
        </tr>
        <tr>
            <td></td>
            <td><asp:Button ID="LogonButton" runat="server" Text="Log on" OnClick="LogonButton_Click" OnClientClick="SecureLogin()" /></td>
        </tr>
    </table>
    <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
