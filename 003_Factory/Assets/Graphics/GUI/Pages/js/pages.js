// The trainer's pages (Graphics/GUI/Pages): what every page does alike.
// A page talks to the application through the renderer's engine object (Coherent UI):
//   engine.trigger('ViewReady')             the page takes messages from now on
//   engine.call('msgToApp', id, json)      the page sends a message to the application
//   engine.on('msgFromApp', fn(id, json))  the application sends one to the page
// Once loaded, a page triggers ViewReady and sends UI_MSG_PAGE_LOADED. It names what it shows with
// WF.on(name, fn(data)) and sends with WF.send(name, data), or with a button in its HTML (which
// also works in the HTML that the application inserts in a page, where no script runs):
//   <button data-send="UI_MSG_LOGIN" data-json='{"ID":"1"}' data-form="id">  sends UI_MSG_LOGIN with the
//       JSON, plus the value of each named input inside the element of that id
//   <span data-field="KEY">   shows the field KEY of the data given to WF.fill
//   <span data-loc="key">     shows the text of the locale key (UI_MSG_LOCALE)
// A message that the page does not name is shown in its log line.
(function () {
    'use strict';

    // The message ids, named and numbered as in Factory/UI/WFUIMessages.cs.
    var MSG = {
        UI_MSG_LOGIN_NO_DB: 0x0, UI_MSG_LOGIN_NO_DISTANT_DB: 0x1, UI_MSG_LOGIN_NO_DB_ACK: 0x2,
        UI_MSG_LOGIN_NO_DB_RECONNECT: 0x3, UI_MSG_LOGIN: 0x4, UI_MSG_LOGIN_ERROR: 0x5, UI_MSG_SITE: 0x6,
        UI_MSG_USERS_CLASS: 0x7, UI_MSG_USERS: 0x8, UI_MSG_SELECT_USER_CANCEL: 0x9,
        UI_MSG_ENTER_LOGIN_ADMIN: 0xA, UI_MSG_LOGIN_ADMIN: 0xB, UI_MSG_LOGIN_ADMIN_CANCEL: 0xC,
        UI_MSG_LOGIN_ADMIN_ERROR: 0xD, UI_MSG_LOGIN_TURN_OFF: 0xE, UI_MSG_LICENSE_ALMOST_EXPIRED: 0xF,
        UI_MSG_SHOW_OFF: 0x10, UI_MSG_LEAVE_SHOW_OFF: 0x11, UI_MSG_ADMIN_DATA_CHANGED: 0x12,
        UI_MSG_ADMIN_DB_TGL: 0x13, UI_MSG_ADMIN_DB_CONNECT: 0x14, UI_MSG_ADMIN_DB_CONNECT_FAILED: 0x15,
        UI_MSG_ADMIN_DB_DISCONNECT: 0x16, UI_MSG_ADMIN_DATA_SAVED: 0x17, UI_MSG_ADMIN_RESET_USAGE_TIME: 0x18,
        UI_MSG_GET_CURSUS: 0x19, UI_MSG_CURSUS_VALIDATE: 0x1A, UI_MSG_CURSUS_END_VALIDATE: 0x1B,
        UI_MSG_GET_RESULTS_FAIL: 0x1C, UI_MSG_RESULTS_VALIDATE_FAIL: 0x1D, UI_MSG_RESULTS_FAIL_REPLAY: 0x1E,
        UI_MSG_GET_RESULTS_SUCCESS: 0x1F, UI_MSG_RESULTS_VALIDATE_SUCCESS: 0x20,
        UI_MSG_RESULTS_SUCCESS_REPLAY: 0x21, UI_MSG_GET_EXERCISES: 0x22, UI_MSG_SELECT_EX_VALIDATE: 0x23,
        UI_MSG_SELECT_EX_CANCEL: 0x24, UI_MSG_GET_STATIONS: 0x25, UI_MSG_SET_STATION: 0x26,
        UI_MSG_SET_PAGE_CONTENT: 0x27, UI_MSG_SEND_COMMAND: 0x28, UI_MSG_DIVISION_EVENT: 0x29,
        UI_MSG_GET_TRAINING_PATH: 0x2A, UI_MSG_TRAINING_PATH_VALIDATE: 0x2B, UI_MSG_TRAINING_PATH_CANCEL: 0x2C,
        UI_MSG_NETWORK_STATUS: 0x2D, UI_MSG_SOUND_STATUS: 0x2E, UI_MSG_USER_STATUS: 0x2F, UI_MSG_LOCALE: 0x30,
        UI_MSG_PAGE_LOADED: 0x31, UI_MSG_LOGOUT: 0x32, UI_MSG_GO_HOME: 0x33, UI_MSG_APP_BUSY: 0x34,
        UI_MSG_APP_NOT_BUSY: 0x35, UI_MSG_DATABASE_UNAVAILABLE: 0x36, UI_MSG_RELOAD_INTERFACE: 0x37,
        UI_MSG_SIMULATOR_ERROR: 0x38, UI_MSG_SIMU_UNAVAILABLE: 0x39, UI_MSG_LICENSE_EXPIRED: 0x3A,
        UI_MSG_UNSUPPORTED_EXERCISE: 0x3B, UI_MSG_CALIB_START: 0x3C,
        UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_RIGHT: 0x3D, UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_LEFT: 0x3E,
        UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_PEDAL: 0x3F, UI_MSG_CALIB_CANCELED: 0x40, UI_MSG_CALIB_ENDED: 0x41,
        UI_MSG_HIDE_PROGRAMMING_ORDER: 0x42, UI_MSG_MCQ_ERROR_PROGRAMMING_ORDER: 0x43,
        UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS: 0x44, UI_MSG_GET_HEADRIG_PROGRAMMING_RESULTS_VALIDATE: 0x45,
        UI_MSG_TOGGLE_PROGRAMMING_ORDER: 0x46
    };
    var NAMES = {};
    Object.keys(MSG).forEach(function (k) { NAMES[MSG[k]] = k; });

    var handlers = {};
    var locale = {};
    var status = { user: '', network: '', volume: '', busy: '' };
    var WF = window.WF = { MSG: MSG };

    function $(id) { return document.getElementById(id); }

    /** An element with its text and attributes; a child of pParent when one is given. */
    WF.el = function (pTag, pText, pParent, pAttrs) {
        var e = document.createElement(pTag);
        if (pText !== undefined && pText !== null) e.textContent = String(pText);
        Object.keys(pAttrs || {}).forEach(function (k) { e.setAttribute(k, pAttrs[k]); });
        if (pParent) pParent.appendChild(e);
        return e;
    };

    /** Sends a message to the application: its name in MSG, and an object (sent as JSON). */
    WF.send = function (pName, pData) {
        if (!(pName in MSG)) throw new Error('pages.js: no message ' + pName);
        if (pName === 'UI_MSG_CALIB_START') calibration();
        if (window.engine) window.engine.call('msgToApp', MSG[pName], JSON.stringify(pData || {}));
        else log('no engine to send ' + pName);
    };

    /** What the page does with a message from the application: fn(data). */
    WF.on = function (pName, pFn) {
        if (!(pName in MSG)) throw new Error('pages.js: no message ' + pName);
        handlers[MSG[pName]] = pFn;
    };

    /** Buttons, one per item, in the container of that id (emptied first): label(item), click(item). */
    WF.list = function (pId, pItems, pLabel, pClick) {
        var c = $(pId);
        c.textContent = '';
        (pItems || []).forEach(function (item) {
            var b = WF.el('button', pLabel(item), c, { type: 'button' });
            if (pClick) b.onclick = function () { pClick(item); };
            else b.disabled = true;
        });
        if (!c.firstChild) WF.el('p', '(none)', c);
    };

    /** Shows each field of pData in the [data-field] elements under pRoot (the page by default). */
    WF.fill = function (pData, pRoot) {
        (pRoot || document).querySelectorAll('[data-field]').forEach(function (e) {
            var v = pData ? pData[e.getAttribute('data-field')] : undefined;
            if (v !== undefined) e.textContent = typeof v === 'object' ? JSON.stringify(v) : String(v);
        });
    };

    /** The values of the named inputs inside the element of that id, as an object. */
    WF.form = function (pId) {
        var lData = {};
        $(pId).querySelectorAll('[name]').forEach(function (e) { lData[e.name] = e.value; });
        return lData;
    };

    /** A notice above the page, with buttons [label, message name, data]; a button sends and closes it. */
    WF.notice = function (pText, pReplies) {
        var n = $('wf-notice');
        n.textContent = '';
        if (!pText) return;
        WF.el('span', pText + ' ', n);
        (pReplies || []).forEach(function (r) {
            WF.el('button', r[0], n, { type: 'button' }).onclick = function () { n.textContent = ''; WF.send(r[1], r[2]); };
        });
    };

    function log(pText) {
        var l = $('wf-log');
        if (l) l.textContent = pText;
    }

    function showStatus() {
        var lVolume = status.volume === '' ? '' : 'volume ' + status.volume;
        $('wf-user').textContent = [status.user, status.network, lVolume, status.busy].filter(Boolean).join(' | ') + ' ';
    }

    function volume(pStep) {
        status.volume = Math.max(0, Math.min(100, (+status.volume || 0) + pStep));
        showStatus();
        WF.send('UI_MSG_SOUND_STATUS', { VALUE: status.volume });
    }

    function translate() {
        document.querySelectorAll('[data-loc]').forEach(function (e) {
            var k = e.getAttribute('data-loc');
            if (locale[k] !== undefined) e.textContent = locale[k];
        });
    }

    // Calibration: the page asks for a device, the application sends the same id back when a
    // button of that device has been pressed.
    var CALIB = [['right joystick', 'UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_RIGHT'],
        ['left joystick', 'UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_LEFT'],
        ['pedals', 'UI_MSG_CALIB_PRESSED_BUTTON_JOYSTICK_PEDAL']];
    function calibration() {
        var n = $('wf-notice');
        n.textContent = '';
        WF.el('span', 'Calibration: choose a device, then press one of its buttons. ', n);
        CALIB.forEach(function (c) {
            WF.el('button', c[0], n, { type: 'button', id: 'wf-' + c[1] }).onclick = function () { WF.send(c[1]); };
        });
        WF.el('button', 'done', n, { type: 'button' }).onclick = function () { n.textContent = ''; WF.send('UI_MSG_CALIB_ENDED'); };
        WF.el('button', 'cancel', n, { type: 'button' }).onclick = function () { n.textContent = ''; WF.send('UI_MSG_CALIB_CANCELED'); };
    }
    CALIB.forEach(function (c) {
        handlers[MSG[c[1]]] = function () {
            var b = $('wf-' + c[1]);
            if (b) b.textContent = c[0] + ': set';
        };
    });

    // What every page shows alike; a page may name any of these again with WF.on.
    function onDefault(pName, pFn) { handlers[MSG[pName]] = pFn; }
    onDefault('UI_MSG_USER_STATUS', function (d) { status.user = d.NAME; showStatus(); });
    onDefault('UI_MSG_NETWORK_STATUS', function (d) {
        status.network = (d.CONNECTED ? 'connected' : 'not connected') + (d.LOCAL ? ' (local)' : '');
        showStatus();
    });
    onDefault('UI_MSG_SOUND_STATUS', function (d) { status.volume = d.VALUE; showStatus(); });
    onDefault('UI_MSG_APP_BUSY', function () { status.busy = 'busy'; showStatus(); });
    onDefault('UI_MSG_APP_NOT_BUSY', function () { status.busy = ''; showStatus(); });
    onDefault('UI_MSG_LOCALE', function (d) { locale = d.LOCALE || {}; translate(); });
    onDefault('UI_MSG_CALIB_START', calibration);
    onDefault('UI_MSG_LOGIN_NO_DB', function () {
        WF.notice('The training database cannot be reached.', [['work offline', 'UI_MSG_LOGIN_NO_DB_ACK'], ['try again', 'UI_MSG_LOGIN_NO_DB_RECONNECT']]);
    });
    onDefault('UI_MSG_LOGIN_NO_DISTANT_DB', function () {
        WF.notice('The online training database cannot be reached.', [['work offline', 'UI_MSG_LOGIN_NO_DB_ACK'], ['try again', 'UI_MSG_LOGIN_NO_DB_RECONNECT']]);
    });
    // The application asks the page to connect or disconnect the database: the page answers with the same id.
    onDefault('UI_MSG_ADMIN_DB_CONNECT', function () { WF.send('UI_MSG_ADMIN_DB_CONNECT'); });
    onDefault('UI_MSG_ADMIN_DB_DISCONNECT', function () { WF.send('UI_MSG_ADMIN_DB_DISCONNECT'); });
    onDefault('UI_MSG_ADMIN_DB_CONNECT_FAILED', function () { WF.notice('The database connection failed.'); });
    onDefault('UI_MSG_LOGIN_ERROR', function () { WF.notice('Wrong user or PIN.'); });
    onDefault('UI_MSG_LOGIN_ADMIN_ERROR', function () { WF.notice('Wrong password.'); });
    onDefault('UI_MSG_LOGIN_TURN_OFF', function (d) { WF.notice('The station turns off in ' + Math.round(d.VALUE / 1000) + ' s.'); });
    onDefault('UI_MSG_LICENSE_ALMOST_EXPIRED', function (d) {
        WF.notice('The licence ends in ' + d.VALUE + ' day(s).', [['OK', 'UI_MSG_LICENSE_ALMOST_EXPIRED']]);
    });
    onDefault('UI_MSG_LICENSE_EXPIRED', function () { WF.notice('The licence has ended.', [['quit', 'UI_MSG_LICENSE_EXPIRED']]); });
    onDefault('UI_MSG_DATABASE_UNAVAILABLE', function () { WF.notice('The database was lost.', [['OK', 'UI_MSG_DATABASE_UNAVAILABLE']]); });
    onDefault('UI_MSG_SIMU_UNAVAILABLE', function () { WF.notice('The simulator does not answer.', [['quit', 'UI_MSG_SIMU_UNAVAILABLE']]); });
    onDefault('UI_MSG_SIMULATOR_ERROR', function () { WF.notice('The simulator could not start the exercise.', [['OK', 'UI_MSG_SIMULATOR_ERROR']]); });
    onDefault('UI_MSG_UNSUPPORTED_EXERCISE', function (d) {
        WF.notice('This exercise needs the simulator ' + d.SIMU + '.', [['log out', 'UI_MSG_UNSUPPORTED_EXERCISE']]);
    });
    onDefault('UI_MSG_ADMIN_DATA_SAVED', function () { WF.notice('Saved.'); });

    function receive(pId, pJson) {
        var lData = {};
        try { lData = pJson ? JSON.parse(pJson) : {}; } catch (e) { lData = pJson; }
        var lFn = handlers[pId];
        if (lFn) lFn(lData);
        else log((NAMES[pId] || pId) + ' ' + (pJson || ''));
    }

    function clicked(pEvent) {
        var b = pEvent.target.closest ? pEvent.target.closest('[data-send]') : null;
        if (!b) return;
        var lData = b.getAttribute('data-json') ? JSON.parse(b.getAttribute('data-json')) : {};
        var lForm = b.getAttribute('data-form');
        if (lForm) { var f = WF.form(lForm); Object.keys(f).forEach(function (k) { lData[k] = f[k]; }); }
        WF.send(b.getAttribute('data-send'), lData);
    }

    function start() {
        var bar = WF.el('div', null, null, { id: 'wf-bar' });
        WF.el('span', '', bar, { id: 'wf-user' });
        WF.el('button', 'volume -', bar, { type: 'button' }).onclick = function () { volume(-10); };
        WF.el('button', 'volume +', bar, { type: 'button' }).onclick = function () { volume(10); };
        WF.el('div', '', bar, { id: 'wf-notice' });
        document.body.insertBefore(bar, document.body.firstChild);
        WF.el('p', '', document.body, { id: 'wf-log' });
        document.addEventListener('click', clicked);
        showStatus();
        if (!window.engine) { log('No engine: this page runs in the Coherent UI view of the trainer.'); return; }
        window.engine.on('msgFromApp', receive);
        window.engine.trigger('ViewReady');
        WF.send('UI_MSG_PAGE_LOADED');
    }

    // The page's own script (after this one) names its messages before the page says it is ready.
    if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', start);
    else setTimeout(start, 0);
})();
