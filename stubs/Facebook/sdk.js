// Stand-in for the Facebook JavaScript SDK (Facebook's sign-in is a sign-in service and is not rebuilt).
// It offers what jquery.connectWithFacebook.js calls: FB.init, FB.login and FB.api("/me"). Instead of signing in at
// Facebook, FB.login asks the visitor for the e-mail address, first name and last name that Facebook would hand
// over, and FB.api("/me") answers with them (email, first_name, last_name). scripts/setup.sh copies this file to
// site/Templates/WineStore/Scripts/facebook.sdk.js, which ConnectWithFacebook.ascx loads.
var FB = (function () {
    var me = null;
    return {
        init: function () {
        },
        login: function (callback) {
            var email = window.prompt("Facebook (stand-in): your e-mail address");
            if (!email) {
                callback({ status: "unknown" });
                return;
            }
            me = { email: email, first_name: window.prompt("Facebook (stand-in): your first name") || "", last_name: window.prompt("Facebook (stand-in): your last name") || "" };
            callback({ status: "connected" });
        },
        api: function (path, callback) {
            callback(me);
        }
    };
})();
